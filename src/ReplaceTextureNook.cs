/*
 * Holds an inspector-set material and texture name, with no behaviour of its own.
 */
using UnityEngine;

public class ReplaceTextureNook : MonoBehaviour
{

	public Material material;
	public string replacementTexture;

}
