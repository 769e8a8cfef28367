/*
 * Picks camera and canvas settings from Sizes by the screen ratio, taken as the long side over the
 * short side so orientation does not matter. The first entry whose Aspect is strictly below that
 * ratio wins; if none matches, nothing changes. It runs on Start and from the context menu, and
 * draws each entry's camera area as a gizmo.
 */
using UnityEngine;
using UnityEngine.UI;
using SubjectNerd.Utilities;
using System.Collections.Generic;

public class SizeFollowDevice : MonoBehaviour
{
    [SerializeField] private CanvasScaler _canvasScaler;
    [Reorderable] public List<SizeInfor> Sizes;
    [SerializeField] private bool _isUseCamPosition = true;

    private void Start()
    {
        UpdateSize();

    }

    [ContextMenu("Update")]
    private void UpdateSize()
    {
        float asp;

        if (Screen.height > Screen.width)
        {
            // For example, 2340x1080 in either orientation gives about 2.167. With entries of
            // Aspect 2.0 and then 1.7, the first entry is used.
            asp = (float) Screen.height / Screen.width;
        }
        else
        {
            asp = (float)Screen.width / Screen.height;
        }

        for (int i = 0; i < Sizes.Count; i++)
        {
            if (asp > Sizes[i].Aspect)
            {
                if (_canvasScaler != null)
                {
                    _canvasScaler.matchWidthOrHeight = Sizes[i].MatchWidthOrHeight;
                }
                Camera.main.orthographicSize = Sizes[i].CamSize;
                // Keeps the camera's z, so only x and y follow the entry.
                if (_isUseCamPosition)
                {
                    Camera.main.transform.position = new Vector3(Sizes[i].CamPosition.x, Sizes[i].CamPosition.y, Camera.main.transform.position.z);
                }
                break;
            }
        }
    }

    private void OnDrawGizmos()
    {
        foreach (var s in Sizes)
        {
            // Draws a box 2*CamSize*Width/Height wide and 2*CamSize tall, which is the
            // orthographic view at the entry's Width:Height.
            Gizmos.DrawWireCube(s.CamPosition,new Vector3( s.CamSize * s.Width / s.Height, s.CamSize) * 2);
        }
    }
}

[System.Serializable]
public class SizeInfor
{
    /// <summary>
    /// Long-over-short screen ratio above which this entry applies.
    /// </summary>
    public float Aspect;
    public float CamSize;
    public float MatchWidthOrHeight;
    public Vector3 CamPosition;
    public int Width;
    public int Height;
}
