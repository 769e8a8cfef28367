/*
 * Opens the tab at index 1 of its TabController when the page starts.
 */
using UnityEngine;

public class PlayerInfor : PageBase
{
    public TabController TabController;
    void Start()
    {
        TabController.OpenTabByIndex(1);
    }
}
