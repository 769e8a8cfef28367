/*
 * Scrolls backgrounds each frame. Every active child's BackgroundScroll gets a rightward step of
 * Time.deltaTime units.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupBackgrounds : MonoBehaviour
{
    [SerializeField]
    private List<BackgroundScroll> _backgrouds = new List<BackgroundScroll>();

    private void Awake()
    {
        GetListBackground();
    }

    private void Update()
    {
        UpdateOffset(Vector2.right);
    }

    private void GetListBackground()
    {
        _backgrouds.Clear();
        // The list is built once in Awake from the children active at that moment; children
        // activated later are not scrolled.
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeInHierarchy)
            {
                var bg = child.GetComponent<BackgroundScroll>();
                if (bg != null)
                {
                    _backgrouds.Add(bg);
                }
            }
        }
    }

    private void UpdateOffset(Vector2 delta)
    {
        delta *= Time.deltaTime;
        for (int i = 0, cnt = _backgrouds.Count; i < cnt; i++)
        {
            _backgrouds[i].UpdateMatrialOffset(delta);
        }
    }
}
