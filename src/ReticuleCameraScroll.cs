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

	}
	
	private void CenterView (bool xAxis = true, bool yAxis = true)
	{
		if (xAxis)
		{
			if (myTransform.position.x != initialPosition.x)
			{
				Vector3 pos = myTransform.position;

				// Moves scrollRate units per second toward the start and snaps once within 0.1, so
				// it settles exactly on the start.
				float change = scrollRate*Time.deltaTime;
				change *= (pos.x > initialPosition.x) ? -1 : 1;

				pos.x += change;

				if (Mathf.Abs(pos.x - initialPosition.x) < 0.1f)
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
				
				if (Mathf.Abs(pos.y - initialPosition.y) < 0.1f)
				{
					pos.y = initialPosition.y;
				}
				
				myTransform.position = pos;
			}
		}
	}
}
