///////////////////////////////////////////////////
// NavDots.cs
// Controls behavior of the dots that represent 
// the currently centered object
///////////////////////////////////////////////////
using UnityEngine;

public class NavDots : MonoBehaviour
{
    public ScrollPanelCenter    centerOnChild;
    public GameObject[]         gridItem;
    public UISprite[]           dots;
    public Color                selectColor     = Color.white;
    public Color                unselectedColor = Color.grey;
    
    /// <summary>
    /// Starts at -1, so Update repaints on the first frame a centered item is found.
    /// </summary>
    private int                 lastDotIndex;

    // Use this for initialization
    void Awake()
    {
        lastDotIndex = -1;
    }
    
    /// <summary>
    /// Records and paints the index at once; Update repaints only after the panel centers a
    /// different item.
    /// </summary>
    public void SetDotIndex(int index)
    {
        lastDotIndex = index;
        UpdateDot(lastDotIndex);
    }
    
    // Update is called once per frame
    void Update()
    {
        int centeredIndex       = CenteredIndex();
        // -1 means the centered object matches no grid item, so the dots keep their colors.
        if (centeredIndex != -1 && centeredIndex != lastDotIndex)
        {
            UpdateDot(centeredIndex);
            lastDotIndex    = centeredIndex;
        }
    }
    
    private void UpdateDot(int centeredIndex)
    {
        // An index outside 0..dots.Length-1, such as -1, leaves every dot unselected.
        for (int i = 0; i < dots.Length; i++)
        {
            if (i == centeredIndex)
            {
                dots[i].color = selectColor;
            }
            else
            {
                dots[i].color = unselectedColor;
            }
        }
    }
    
    private int CenteredIndex()
    {
        // Loops over dots.Length, so gridItem needs at least as many entries as dots; matching is
        // by reference.
        for (int i = 0; i < dots.Length; i++)
        {
            if(centerOnChild.centeredObject == gridItem[i])
            {
                return i;
            }
        }
        return -1;
    }
}
