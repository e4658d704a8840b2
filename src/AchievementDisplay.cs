/*
 * Fills one achievement entry from an Achievement: it picks the complete or incomplete icon,
 * scales the progress bar by progress, and writes the lowercased name and description.
 */
using UnityEngine;

public class AchievementDisplay : MonoBehaviour {
	public GameObject incompleteIcon;
	public GameObject completeIcon;
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	public GameObject progressBar;
	public GameObject progressBarBackground;


	/// <summary>
	/// A completed achievement hides both bar objects, but showProgress is still applied below.
	/// Progress multiplies the bar's current x scale, so 0.25 turns 200 into 50. The template's
	/// width must therefore be the full-bar size.
	/// </summary>
	public void Initialize( ProgressKeeper.Achievement a ) {
		if(a.completed) {
			completeIcon.SetActive(true);
			incompleteIcon.SetActive(false);
			progressBar.SetActive(false);
			progressBarBackground.SetActive(false);	
		}else {
			completeIcon.SetActive(false);
			incompleteIcon.SetActive(true);
		}
		
		if(a.showProgress) {
			Vector3 scale = progressBar.transform.localScale;
			scale.x *= a.progress;
			progressBar.transform.localScale = scale;
		}else {
			progressBar.SetActive( false );
			progressBarBackground.SetActive( false );
		}
		
		nameLabel.text = a.name.ToLower();
		descriptionLabel.text = a.description.ToLower();

	}


}
