/*
 * Picks one texture variant per entry by screen height and applies it to several materials. On
 * Awake, each SwitchableTexture loads its texture from Resources and sets it on the named shader
 * property of every listed material. ClearMaterialTextures sets those same properties back to
 * null.
 */
using UnityEngine;

[System.Serializable]
public class SwitchableMaterial
{
    public Material material;
    public string textureProperty = "_MainTex";
}

[System.Serializable]
public class SwitchableTexture
{
    private const string textureDirectory = "Textures";
    private const string medRes = "_128";
    private const string lowRes = "_128_3GS";
    public string textureName;
    public SwitchableMaterial[] materials;
    
    public void SwitchMaterialTextures()
    {
        string fullName = FullName();
        
        for(int i = 0; i < materials.Length; i++)
            materials[i].material.SetTexture(materials[i].textureProperty, Resources.Load(fullName) as Texture2D);
    }
    
    public void ClearMaterialTextures()
    {
        for(int i = 0; i < materials.Length; i++)
            materials[i].material.SetTexture(materials[i].textureProperty, null);
    }
    
    /// <summary>
    /// For a texture named "wall", a height of 1200 gives Textures/wall, 768 gives
    /// Textures/wall_128, and 320 gives Textures/wall_128_3GS. Heights of exactly 1000 or 350 fall
    /// to the lower tier.
    /// </summary>
    private string FullName()
    {   
        if(Screen.height > 1000)
            return textureDirectory + '/' + textureName;
        else if(Screen.height > 350)
            return textureDirectory + '/' + textureName + medRes;
        return textureDirectory + '/' + textureName + lowRes;
    }
}

public class TextureSwitchAttachment : MonoBehaviour 
{
    public SwitchableTexture[] textures;
    
    private void Awake() 
    {
        for(int i = 0; i < textures.Length; i++)
            textures[i].SwitchMaterialTextures();
    }
}
