/*
 * Moves the RectTransform to Anchor on screens whose long-to-short side ratio exceeds 1.8, such as
 * 2340×1080 (2.17); a 16:9 screen (1.78) is left alone.
 */
using UnityEngine;
public class AnchorFollowDevice : MonoBehaviour
{
    public Vector3 Anchor;

    private void Start()
    {
        float devicePort;
        if (Screen.height > Screen.width)
        {
            devicePort = (float)Screen.height / Screen.width;
        }
        else
        {
            devicePort = (float)Screen.width / Screen.height;
        }
        if (devicePort > 1.8f)
        {
            GetComponent<RectTransform>().anchoredPosition = Anchor;
        }
    }
}
