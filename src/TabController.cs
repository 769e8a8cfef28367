/*
 * Pairs a list of tab buttons with a list of content panels so that at most one panel is visible
 * at a time. Awake hooks every button, hides all panels, deselects all tabs and then opens
 * StartTap. OnTabClick swaps the sprites, toggles the panels and raises OnTabIndexChanged when the
 * index changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Color = UnityEngine.Color;
using SubjectNerd.Utilities;

public class TabController : MonoBehaviour
{
    public Sprite SelectedSprite;
    public Sprite DeselectedSprite;
    
    [Reorderable] public List<GameObject> ObjTabs;
    [Reorderable]public List<GameObject> ContentTabs;

    private GameObject _curTab = null;
    private GameObject _curContent = null;
    public Action<int> OnTabIndexChanged;
    /// <summary>
    /// A negative value leaves every tab closed after Awake.
    /// </summary>
    public int StartTap;
    
    private void Awake()
    {
        for (int i = 0; i < ObjTabs.Count; i++)
        {
            // Copied into a local variable so each listener captures its own tab.
            var tab = ObjTabs[i];
            tab.GetComponent<UnityEngine.UI.Button>().onClick.AddListener((() =>
            {
                OnTabClick(tab);
            }));
        }

        foreach (var obj in ContentTabs)
        {
           
            obj.SetActive(false);
        }
        foreach (var obj in ObjTabs)
        {
            SetTabIsDeselected(obj);
        }

        // This runs during Awake, so only handlers already attached to OnTabIndexChanged hear this
        // first selection.
        if (StartTap >= 0)
        {
            OnTabClick(ObjTabs[StartTap]);
        }
    }

    public void OpenTabByIndex(int index)
    {
        OnTabClick(ObjTabs[index]);
    }
    
    /// <summary>
    /// Starts at -1 so that the first selection always raises OnTabIndexChanged.
    /// </summary>
    private int _curTabIndex = -1;
    private void OnTabClick(GameObject tab)
    {
        if (_curTab != null)
        {
            SetTabIsDeselected(_curTab);
        }

        if (_curContent != null)
        {
            _curContent.SetActive(false);
        }

        _curTab = tab;
        
        if (OnTabIndexChanged != null && _curTabIndex != tab.transform.GetSiblingIndex())
        {
            OnTabIndexChanged.Invoke(tab.transform.GetSiblingIndex());
        }

        // The index is the tab's sibling position under its parent, not its place in ObjTabs.
        // ContentTabs must therefore follow the tabs' sibling order: the tab at sibling index 2
        // opens ContentTabs[2].
        _curTabIndex = tab.transform.GetSiblingIndex();
            
        
        _curContent = ContentTabs[_curTabIndex];
        _curContent.SetActive(true);
        
        SetTabIsSelected(_curTab);
    }

    private void SetTabIsSelected(GameObject tab)
    {
        tab.GetComponent<UnityEngine.UI.Image>().sprite = SelectedSprite;
    }

    private void SetTabIsDeselected(GameObject tab)
    {
        tab.GetComponent<UnityEngine.UI.Image>().sprite = DeselectedSprite;
    }
}
