/*
 * Copies the public sorting layer name and order onto this GameObject's Renderer when
 * ApplySettings is called, which sets its draw order against other renderers.
 */
using UnityEngine;

/// <summary>
/// This script applies sorting layer to a particle
/// </summary>
public class ApplySortingLayerAndId : MonoBehaviour
{
    //===========================================================
    //  Variables
    //===========================================================

    //  Public
    public int sortingOrder;
    public string LayerName = "MyLayer";

    //===========================================================
    //  Main Methods
    //===========================================================

    public void ApplySettings()
    {
        // Without a Renderer nothing is changed and only a warning is logged.
        if (transform.GetComponent<Renderer>())
        {
            Renderer rend = transform.GetComponent<Renderer>();
            rend.sortingLayerName = LayerName;
            rend.sortingOrder = sortingOrder;
        }
        else
        {
            Debug.LogWarning("Can't find a renderer");
        }
    }
}
