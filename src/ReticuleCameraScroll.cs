using UnityEngine;

/// <summary>
/// Brings the transform back to its start position along the chosen axes.
/// </summary>
public class ReticuleCameraScroll : MonoBehaviour
{
	public bool scrollLeft = true;
	public bool scrollRight = true;
	public bool scrollUp = true;
	public float scrollRate;

	public Vector2 edgeDistance;

	public Vector2 maximumScrollDistance;

	public bool scrollDown;
	private Vector3 initialPosition;
	private Vector2 scaleFactor;

	private Transform myTransform;
	
	private void Awake()
	{
		myTransform = transform;
		initialPosition = transform.position;

		// Maximum scroll per unit of edge distance, e.g. 4 / 2 = 2. A zero edgeDistance gives an
		// infinite or NaN factor.
		scaleFactor.x = maximumScrollDistance.x / edgeDistance.x;
		scaleFactor.y = maximumScrollDistance.y / edgeDistance.y;
	}
	
	private void Update ()
	{
		// While aiming, a point within edgeDistance (pixels) of an allowed edge moves the view
		// that way, up to maximumScrollDistance at the edge; an axis not scrolled goes back to its start.
		Vector2 p = InputManager.clickPosition;
		bool aiming = Input.GetMouseButton(0) || InputManager.usingController;
		float x = !aiming ? 0 : scrollLeft && p.x < edgeDistance.x ? p.x - edgeDistance.x : scrollRight && p.x > Screen.width - edgeDistance.x ? p.x - Screen.width + edgeDistance.x : 0;
		float y = !aiming ? 0 : scrollDown && p.y < edgeDistance.y ? p.y - edgeDistance.y : scrollUp && p.y > Screen.height - edgeDistance.y ? p.y - Screen.height + edgeDistance.y : 0;
		Vector3 pos = myTransform.position;
		if (x != 0) pos.x = Mathf.MoveTowards(pos.x, initialPosition.x + x * scaleFactor.x, scrollRate * Time.deltaTime);
		if (y != 0) pos.y = Mathf.MoveTowards(pos.y, initialPosition.y + y * scaleFactor.y, scrollRate * Time.deltaTime);
		myTransform.position = pos;
		CenterView(x == 0, y == 0);
	}
	
	private void CenterView (bool xAxis = true, bool yAxis = true)
	{
		if (xAxis)
		{
			if (myTransform.position.x != initialPosition.x)
			{
				Vector3 pos = myTransform.position;

				// Moves scrollRate units per second toward the start and snaps once within 0.1 or
				// past it, so it settles exactly on the start.
				float change = scrollRate*Time.deltaTime;
				change *= (pos.x > initialPosition.x) ? -1 : 1;

				pos.x += change;

				if (Mathf.Abs(pos.x - initialPosition.x) < 0.1f || (pos.x - initialPosition.x) * change > 0)
				{
					pos.x = initialPosition.x;
				}

				myTransform.position = pos;
			}
		}
		if (yAxis)
		{
			if (myTransform.position.y != initialPosition.y)
			{
				Vector3 pos = myTransform.position;
				
				float change = scrollRate * Time.deltaTime;
				change *= (pos.y > initialPosition.y) ? -1 : 1;
				
				pos.y += change;
				
				if (Mathf.Abs(pos.y - initialPosition.y) < 0.1f || (pos.y - initialPosition.y) * change > 0)
				{
					pos.y = initialPosition.y;
				}
				
				myTransform.position = pos;
			}
		}
	}
}
