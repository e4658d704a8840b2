/*
 * Acts on a click only while this button is its scroll panel's centered item, then opens the
 * more-apps view with a click sound.
 */
using UnityEngine;
using TelriNex.Util;

public class MoreGamesButton : MonoBehaviour
{
    public ScrollPanelCenter centerOnChild;
    public string iosUrl;
    public string gPlayUrl;
    public string amazomUrl;

    public AudioClip clickSound;

    private void OnClick()
    {
        if (centerOnChild.centeredObject == gameObject)
        {
            Ray ray                     = UICamera.current.camera.ScreenPointToRay(UICamera.currentTouch.pos);
            RaycastHit hit;
            // Mask 1 limits the ray to layer 0, out to 10 units.
            if (Physics.Raycast(ray, out hit, 10f, 1))
            {
                GRBannerAd.ShowMoreApps();
                NGUITools.PlaySound(clickSound);
            }
        }
    }
}
