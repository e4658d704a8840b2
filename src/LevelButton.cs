/*
 * Shows one level slot in a level-select grid. Initialize stores the level number and writes it to
 * the label. SwitchTheme then uses that level's stats for a theme to pick the background, lock
 * state and stars. UICamera calls OnPress and OnHover, which scale tweenTarget relative to its
 * first-seen scale, but only for unlocked levels that have stats. Call Initialize first, since
 * every stats lookup uses _levelIndex - 1.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{
	public UILabel numberLabel;
	public GameObject[] backgrounds;
	public GameObject[] stars;
	public GameObject lockIcon;
	public Material unlockedMaterial;
	public Material lockedMaterial;
	
	private int _levelTheme;
	private int _levelIndex;
	
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1f, 1f, 1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;
	
	private Vector3 mScale;
	private bool mInitDone = false;
	private bool mStarted = false;
	private bool mHighlighted = false;

	public void Initialize(int levelIndex)
	{
		_levelIndex = levelIndex;
		
		numberLabel.text = levelIndex.ToString();
	}
	
	public void SwitchTheme(int levelTheme)
	{
		_levelTheme = levelTheme;
		
		// Level numbers start at 1, so level 1 reads entry 0. The theme number indexes themeStats
		// as given.
		var levelStats = ProgressKeeper.themeStats[_levelTheme][_levelIndex - 1];
		
		GameObject levelBackground = null;
		
		for(var i = 0; i < backgrounds.Length; ++i)
		{
			// Backgrounds are indexed from theme 1, so theme 2 activates backgrounds[1] and hides
			// the rest. If no index matches, levelBackground stays null.
			if(i == levelTheme - 1)
			{
				backgrounds[i].SetActive(true);
				levelBackground = backgrounds[i];
			}
			else
			{
				backgrounds[i].SetActive(false);
			}
		}
		
		//If there's no stats, then it's just a normal test level we don't save. Leave the star area blank.
		if(levelStats == null)
		{
			lockIcon.SetActive(false);
			for(var i = 0; i < stars.Length; i++)
				stars[i].SetActive(false);
			return;
		}
		
		if(!levelStats.unlocked)
		{
			numberLabel.gameObject.SetActive(false);
			lockIcon.SetActive(true);
			levelBackground.renderer.sharedMaterial = lockedMaterial;
		}
		else
		{
			numberLabel.gameObject.SetActive(true);
			lockIcon.SetActive(false);
			levelBackground.renderer.sharedMaterial = unlockedMaterial;
		}
		
		for(var i = 0; i < stars.Length; i++)
		{
			// Star i shows when the earned count exceeds i, so 2 stars shows stars[0] and
			// stars[1].
			stars[i].SetActive(levelStats.stars > i);
		}
	}
	
	void Init ()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = transform;
		// Captured only once, so every later tween scales relative to this base.
		mScale = tweenTarget.localScale;
	}
	
	/// <summary>
	/// Event hook for the UICamera's OnPress function.
	/// </summary>
	
	public virtual void OnPress (bool isPressed)
	{
		var levelStats = ProgressKeeper.themeStats[_levelTheme][_levelIndex - 1];
		
		// Locked levels, and slots with no stats (as in SwitchTheme), never animate on press or hover.
		if(levelStats == null || !levelStats.unlocked)
			return;
		
		if (enabled)
		{
			if (!mInitDone) Init();
			// Releasing while still highlighted returns to hover scale. With mScale (2,2,2) and
			// pressed 1.05, a press tweens to (2.1,2.1,2.1).
			TweenScale ts = TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) :
			                                 (UICamera.IsHighlighted(gameObject) ? Vector3.Scale(mScale, hover) : mScale));
			ts.method = UITweener.Method.EaseInOut;
			ts.ignoreTimeScale = true;
		}
	}
    
	/// <summary>
	/// Event hook for the UICamera's OnHover function.
	/// </summary>
	
	public virtual void OnHover (bool isOver)
	{
		var levelStats = ProgressKeeper.themeStats[_levelTheme][_levelIndex - 1];
		
		if(levelStats == null || !levelStats.unlocked)
			return;
		
		if (enabled)
		{
			if (!mInitDone) Init();
			TweenScale ts = TweenScale.Begin(tweenTarget.gameObject, duration, isOver ? Vector3.Scale(mScale, hover) : mScale);
			ts.method = UITweener.Method.EaseInOut;
			ts.ignoreTimeScale = true;
			mHighlighted = isOver;
		}
	}
}
