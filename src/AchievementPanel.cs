using UnityEngine;

/// <summary>
/// Holds references for the achievement list's scroll panel, grid and entry.
/// </summary>
public class AchievementPanel : MonoBehaviour {
	public UIDraggablePanel dragPanel;
	public UIGrid achievementGrid;
	public AchievementDisplay achievement;

	// Lists every achievement: one copy of the entry template each under the grid, then laid out.
	void Start() {
		// Runs once, so this only matters if the panel starts before MainMenu.
		ProgressKeeper.Initialize();
		foreach(ProgressKeeper.Achievement a in ProgressKeeper.achievements) {
			AchievementDisplay d = (AchievementDisplay) Instantiate(achievement);
			d.transform.parent = achievementGrid.transform;
			d.transform.localScale = achievement.transform.localScale;
			d.gameObject.SetActive(true);
			d.Initialize(a);
		}
		achievementGrid.Reposition();
	}
}
