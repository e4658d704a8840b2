/*
 * Empty MonoBehaviour component, with no fields or methods declared.
 */
using UnityEngine;

public class IAPItemDeactivate : MonoBehaviour
{
}
