/*
 * Swaps the texture shared by a set of materials between a low- and a high-resolution asset loaded
 * through Resources. Each material receives the texture under its own configured property name.
 */
using UnityEngine;
using System;


[Serializable]
public class ManagedMaterial
{
    public Material material;
    public string textureProperty;
}


[Serializable]
public class ManagedTexture
{
    public string lowResTexture;
    public string highResTexture;
    public ManagedMaterial[] materials;

    public void SetLowRes(string directory, bool lowest)
    {
        // When lowest is set, a fixed suffix is added to the low-res name, so both variants must
        // exist in the directory.
        if (lowest)
            SetTexture(directory + "/" + lowResTexture + "_3GS");
        else
            SetTexture(directory + "/" + lowResTexture);
    }

    public void SetHighRes(string directory)
    {
        SetTexture(directory + "/" + highResTexture);
    }

    void SetTexture(string path)
    {
        // A missing or non-texture asset gives null, and that null is then set on every material.
        Texture2D t = Resources.Load(path) as Texture2D;
        foreach (ManagedMaterial m in materials)
        {
            m.material.SetTexture(m.textureProperty, t);
        }
    }


}
