/*
 * Drives one theme card in a scrolling selector: Start shows lock or progress details from
 * ProgressKeeper, and NGUI press and click messages are ignored unless the theme is unlocked and
 * the card is the panel's centred object. Presses tween the card's scale, and clicks confirmed by
 * a raycast forward a message to clickHandler.
 */
using UnityEngine;

public class ThemeSelectButton : MonoBehaviour
{
		public ScrollPanelCenter centerOnChild;

		public Material unlockedMaterial;
		public Material lockedMaterial;
		public Renderer backgroundRenderer;
		public UILabel title;
		public UILabel starsLabel;
		public UILabel scoreLabel;
		public GameObject lockIcon;
		public int themeIndex;

		/// <summary>
		/// The object to receive click messages
		/// </summary>
		public GameObject clickHandler;
		public string clickMethod;
		/// <summary>
		/// The audio clip (if any) to play on click.
		/// </summary>
		public AudioClip clickSound;

		public Vector3 hover = new Vector3(1f, 1f, 1f);
		public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
		public float duration = 0.2f;

		
		public Transform tweenTarget;

		Vector3 mScale = new Vector3();
		bool mInitDone = false;
		bool mHighlighted = false;
		
		// Use this for initialization
		protected virtual void Start ()
		{
				if (!ProgressKeeper.themeStats [themeIndex].unlocked)
				{
						title.gameObject.SetActive (false);
						backgroundRenderer.sharedMaterial = lockedMaterial;
						starsLabel.text = ProgressKeeper.GetNeededStars (themeIndex).ToString ();
						scoreLabel.text = "to unlock";
						lockIcon.SetActive (true);
				}
				else
				{
						backgroundRenderer.sharedMaterial = unlockedMaterial;
						starsLabel.text = ProgressKeeper.themeStats [themeIndex].GetTotalStars () + " / 300";
						// The "#,#" format adds group separators, so 12345 becomes "12,345", and 0
						// gives an empty string.
						scoreLabel.text = ProgressKeeper.themeStats [themeIndex].GetTotalPoints ().ToString ("#,#");
						lockIcon.SetActive (false);
				}
		}

		void Init ()
		{
				mInitDone = true;
				if (tweenTarget == null)
				{
						tweenTarget = transform;
				}
				// The scale captured on the first press is the base that all later hover and press
				// scales multiply.
				mScale = tweenTarget.localScale;

		}

		protected virtual void OnPress (bool isPressed)
		{
				if (!ProgressKeeper.themeStats [themeIndex].unlocked)
				{
						return;
				}
				if (centerOnChild.centeredObject != gameObject)
				{
						return;
				}
				if (enabled)
				{
						if (!mInitDone)
								Init ();
						// Pressing scales the base by pressed; releasing returns to the hover
						// scale if still highlighted, otherwise to the base.
						TweenScale.Begin (tweenTarget.gameObject, duration, isPressed ? Vector3.Scale (mScale, pressed) : (UICamera.IsHighlighted (gameObject) ? Vector3.Scale (mScale, hover) : mScale)).method = UITweener.Method.EaseInOut;
				}
		}
		
		protected virtual void OnClick ()
		{
				if (!ProgressKeeper.themeStats [themeIndex].unlocked)
				{
						return;
				}

				if (centerOnChild.centeredObject == gameObject)
				{
						Ray ray = Camera.mainCamera.ScreenPointToRay (InputManager.clickPosition);
						RaycastHit hit;
						// The ray must hit something on the Default layer, mask 1, within 10 units
						// of the camera before the click counts.
						if (Physics.Raycast (ray, out hit, 10f, 1))
						{
								if (clickHandler)
								{
										clickHandler.SendMessage (clickMethod, SendMessageOptions.DontRequireReceiver);
								}
				
								//play a sound
								NGUITools.PlaySound (clickSound);
						}
				}
		}
}
