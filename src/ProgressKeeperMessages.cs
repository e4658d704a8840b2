/*
 * Forwards the application's pause and resume events to the static ProgressKeeper.
 */
using UnityEngine;

public class ProgressKeeperMessages : MonoBehaviour
{
	void OnApplicationPause(bool paused) 
	{
        ProgressKeeper.OnApplicationPause(paused);
	}
}
