using UnityEngine;

//! Burning hoop level object that burns all objects that enter the hoop with IBurnable
public class FlamingHoop : LevelSaveable
{
    /// <summary>
    /// Burns any IBurnable whose first MonoBehaviour enters the hoop, with no delay.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        IBurnable ib = other.GetComponent<MonoBehaviour>() as IBurnable;

        if (ib != null)
        {
            ib.Burn();
        }
    }
}
