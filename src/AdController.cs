/*
 * Holds a banner ad prefab and a static banner slot shared by every AdController.
 */
using UnityEngine;

public class AdController : MonoBehaviour
{
	public GameObject bannerAdPrefab;
	private static GameObject bannerAd = null;
}
