/*
 * Empty MonoBehaviour component; it declares no fields or methods.
 */
using UnityEngine;

public class IAPButtonRemoval : MonoBehaviour
{
}
