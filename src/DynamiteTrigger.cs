using UnityEngine;

//! Trigger for explosive switch.
public class DynamiteTrigger : MonoBehaviour {

    #region External Fields

    // The switch that contains the dynamiteSwitch script
    public DynamiteSwitch dynamiteSwitch;

    // Sounds
    public string hitSound = "bullet_metal";

    #endregion

    #region Checks if the collider is hit
    
    void OnCollisionEnter(Collision other)
    {
        // Check if collision came from the side
        if (transform.TransformDirection(other.contacts[0].normal).x > 0)
        {
            dynamiteSwitch.Switch();
        }
    }

    #endregion
}
