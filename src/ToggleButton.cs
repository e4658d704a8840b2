/*
 * Shows idle renderers while released and depressed ones while pressed, starting with the
 * depressed set hidden.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour
{
	public MeshRenderer[] idleRenderers;
	public MeshRenderer[] depressedRenderers;

	void Awake ()
	{
		for(int i=0;i<depressedRenderers.Length;i++)
		{
			depressedRenderers[i].enabled = false;
		}
	}
	
	void OnPress (bool isPressed)
	{
		for(int i=0;i<idleRenderers.Length;i++)
		{
			idleRenderers[i].enabled = !isPressed;
		}
		for(int i=0;i<depressedRenderers.Length;i++)
		{
			depressedRenderers[i].enabled = isPressed;
		}
	}
}
