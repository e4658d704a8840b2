using UnityEngine;

/// <summary>
/// Holds references for the achievement list's scroll panel, grid and entry.
/// </summary>
public class AchievementPanel : MonoBehaviour {
	public UIDraggablePanel dragPanel;
	public UIGrid achievementGrid;
	public AchievementDisplay achievement;
}
