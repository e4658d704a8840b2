/*
 * Removes its own game object as soon as the component wakes.
 */
using UnityEngine;

public class GRAchievementItem : MonoBehaviour
{
	void Awake()
	{
		Destroy(gameObject);
	}
}
