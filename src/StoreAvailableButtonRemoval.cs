/*
 * Removes its own object on wake when ProgressKeeper reports the store unavailable.
 */
using UnityEngine;

public class StoreAvailableButtonRemoval : MonoBehaviour
{
    void Awake()
    {
        if (ProgressKeeper.storeAvailable == true)
            return;
        this.gameObject.SetActive(false);
        Destroy(this.gameObject);
    }
}
