/*
 * Scales a target up on hover and press through TweenScale. On click it forwards a message to one
 * handler object at once and to a second after the tween duration. Init captures the target's
 * resting scale on first use, and every tween is a multiple of that captured scale.
 */
using UnityEngine;

public class ButtonPress : MonoBehaviour {
	public GameObject buttonPressHandler;
	public string handlerMethodName;
	public GameObject delayedPressHandled;
	public string delayedMethodName;
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1f, 1f, 1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;
	
	Vector3 mScale;
	bool mInitDone = false;
	bool mStarted = false;
	bool mHighlighted = false;
	
	void Start ()
	{
		mStarted = true;
	}
	
	
	void OnEnable ()
	{
		// When re-enabled after being highlighted, the hover state is applied again so the tween
		// matches the current pointer.
		if (mStarted && mHighlighted)OnHover(UICamera.IsHighlighted (gameObject));
	}
	
	
	void OnDisable ()
	{
		// Snaps any running tween back to the resting scale and stops it, so a disabled button
		// does not stay enlarged.
		if (tweenTarget != null)
		{
			TweenScale ts = tweenTarget.GetComponent<TweenScale>();
			
			if (ts != null)
			{
				ts.scale = mScale;
				ts.enabled = false;
			}
		}
	}
	
	// Gets called when we realize that tweening is needed
	private void Init ()
	{
		mInitDone = true;
		
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}
	
	public virtual void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if (!mInitDone) Init();
			// A press tweens to rest times pressed. A release tweens to the hover scale if the
			// button is still highlighted, otherwise back to rest.
			TweenScale tws = TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ?
				Vector3.Scale(mScale, pressed) : (UICamera.IsHighlighted(gameObject) ? Vector3.Scale(mScale, hover) : mScale));
			tws.method = UITweener.Method.EaseInOut;
			// Ignoring time scale keeps these tweens running while Time.timeScale is zero.
			tws.ignoreTimeScale = true;
		}
	}
	
	public virtual void OnClick ()
	{
		if (buttonPressHandler) buttonPressHandler.SendMessage(handlerMethodName, SendMessageOptions.DontRequireReceiver);
		if (delayedPressHandled)
			Invoke("DelayedPress", duration);
	}
	
	public virtual void DelayedPress ()
	{
		if (delayedPressHandled) delayedPressHandled.SendMessage(delayedMethodName, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnHover (bool isOver)
	{

		
		if (enabled)
		{
			if (!mInitDone) Init();
			
			TweenScale tws = TweenScale.Begin(tweenTarget.gameObject, duration, isOver ? Vector3.Scale(mScale, hover) : mScale);
			tws.method = UITweener.Method.EaseInOut;
			tws.ignoreTimeScale = true;
			mHighlighted = isOver;
		}
	}
}
