/*
 * On Awake, loads three materials from Resources: a plain one, a _Bloody one and a _Burn one. Each
 * name is built from nameOverride plus a suffix chosen by screen height. The plain material goes
 * on every main renderer, and the other two are handed to the zombie's ragdoll.
 */
using UnityEngine;

public class ZombieMaterialSwap : MonoBehaviour 
{
    protected const string materialDirectory = "Materials/";
    protected const string medRes = "_128";
    protected const string lowRes = "_128_3GS";
    
    public Zombie zombie;
    public Renderer[] mainRenderers;
    public string nameOverride = string.Empty;
    
    /// <summary>
    /// This method is virtual, so subclasses can extend it. An override that never calls base.Awake
    /// loads and assigns nothing.
    /// </summary>
    protected virtual void Awake()
    {
        string targetName = nameOverride;
        string resolution;
        
        if(UnityEngine.Screen.height > 1000)
        {
            resolution = string.Empty;
        }
        else if(UnityEngine.Screen.height > 350)
        {
            resolution = medRes;
        }
        else
        {
            resolution = lowRes;
        }
        
        // The resolution suffix comes after the variant name. For example, nameOverride "walker"
        // at height 768 loads Materials/walker_128, Materials/walker_Bloody_128 and
        // Materials/walker_Burn_128.
        Material mat = Resources.Load(materialDirectory + targetName + resolution) as Material;
        Material matBloody = Resources.Load(materialDirectory + targetName + "_Bloody" + resolution) as Material;
        Material matBurn = Resources.Load(materialDirectory + targetName + "_Burn" + resolution) as Material;
        
        for(int i = 0; i < mainRenderers.Length; i++)
        {
            mainRenderers[i].sharedMaterial = mat;
        }
        
        zombie.zombieRagdoll.bloodyMaterial = matBloody;
        zombie.zombieRagdoll.burnMaterial = matBurn;
    }
}
