using UnityEngine;

/// <summary>
/// Variant with a purchase button, which is shown only while the theme is locked.
/// </summary>
public class ThemeSelectButtonPaid : ThemeSelectButton
{
		public GameObject purchaseButton;

		// Use this for initialization
		protected override void Start ()
		{
				base.Start ();

				if (!ProgressKeeper.themeStats [themeIndex].unlocked)
				{
						if (purchaseButton)
						{
								purchaseButton.SetActive (true);
						}
				}
				else if (purchaseButton)
				{
						purchaseButton.SetActive (false);
				}
		}

		/// <summary>
		/// Polls every frame so an unlock made after Start switches the page to its unlocked look.
		/// The inactive purchase button marks that this has already run.
		/// </summary>
		void Update ()
		{
				//return if there is no purchase button
				if (!purchaseButton)
						return;

				//return if this is not unlocked or if the purchase button is not active
				if (!ProgressKeeper.themeStats [themeIndex].unlocked || !purchaseButton.activeSelf)
						return;

				//disable the purchase button
				purchaseButton.SetActive (false);

				//resume my normal state
				lockIcon.SetActive (false);
				title.gameObject.SetActive (true);
				backgroundRenderer.sharedMaterial = unlockedMaterial;
				starsLabel.text = ProgressKeeper.themeStats [themeIndex].GetTotalStars () + " / 300";
				scoreLabel.text = ProgressKeeper.themeStats [themeIndex].GetTotalPoints ().ToString ("#,#");
		}
}
