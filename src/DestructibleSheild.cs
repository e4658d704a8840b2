using UnityEngine;

/// <summary>
/// Destructible shield.
/// When this object is hit it's destroyed and releases its debris
/// </summary>
 
public class DestructibleSheild : MonoBehaviour {
		
	#region Initalization Parameters
	public Rigidbody destructionDebris;
	public string shieldSound = "bullet_metal";
	#endregion
	
	/// <summary>
	/// The debris is detached and made dynamic before the shield is destroyed, so it survives as
	/// its own falling body.
	/// </summary>
	private void OnCollisionEnter(Collision c)
	{
		// A second hit before the destroy takes effect finds the debris already released.
		if (destructionDebris == null)
			return;

		//Break off from parent, set to null
		destructionDebris.transform.parent = null;
		
		//Make it go not kinematic
		destructionDebris.isKinematic = false;
		
		//Add the weighted force onto the destr debris
        destructionDebris.AddForce(c.impactForceSum, ForceMode.Impulse);

        // Clearing the reference keeps a second hit in the same frame from pushing the debris
        // again.
        destructionDebris = null;

        SFXManager.PlaySound(shieldSound, 0f, 0f, true);

        //Destroy the shield
        Destroy(gameObject);
	}
}
