/*
 * Exposes an IsOpen flag, false by default, and an OpenBox method.
 */
using UnityEngine;

public class BonusBox : MonoBehaviour
{
    public bool IsOpen = false;

    public void OpenBox()
    {
    }
}
