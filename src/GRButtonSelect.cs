/*
 * Destroys the paid button object as soon as this component awakes.
 */
using UnityEngine;

public class GRButtonSelect : MonoBehaviour {
    public GameObject paidButton;
    public GameObject freeButton;
    
    public void Awake() {
        Destroy( paidButton );
    }
}
