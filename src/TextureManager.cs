/*
 * Switches every managed texture to either its high- or low-resolution form in one pass. High
 * resolution is chosen only when the screen is taller than 1000 pixels. With debug set, it also
 * adds a GUIText showing the screen size and the choice.
 */
using UnityEngine;

public class TextureManager : MonoBehaviour 
{
    private const string textureDirectory = "Textures";
    public ManagedTexture[] managedTextures;
    public bool debug;
    public bool forceLowest;
    
    private void Initialize(Object[] sceneObjects)
    {
        bool isHighRes = DetermineResolution();
        
        if(isHighRes)
        {
            foreach(ManagedTexture mTexture in managedTextures)
                mTexture.SetHighRes(textureDirectory);
        }
        else
        {
            // forceLowest is passed on only on the low-resolution path; the high-resolution path
            // ignores it.
            foreach(ManagedTexture mTexture in managedTextures)
                mTexture.SetLowRes(textureDirectory, forceLowest);
        }
        
        if(debug)
        {
            GameObject debugObject = new GameObject("_txDebug", typeof(GUIText));
            debugObject.transform.position = Vector3.zero;
            // This calls DetermineResolution again rather than reusing isHighRes, and gets the
            // same answer because it reads the same screen height.
            debugObject.guiText.text = "Resolution: " + Screen.width + " x " + Screen.height + " High Res: " + DetermineResolution();
            debugObject.guiText.pixelOffset = new Vector2(5, 30);
        }
    }
    
    /// <summary>
    /// Height alone decides: 1080 pixels is high-res, while exactly 1000 is not.
    /// </summary>
    private bool DetermineResolution()
    {
        if(Screen.height > 1000)
            return true;
        return false;
    }
}
