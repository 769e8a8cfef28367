/*
 * Each scroll change activates the container children whose vertical distance from a stored
 * reference height lies strictly between BottomY and TopY, and deactivates the rest. Init fills
 * Childs from the container's direct children and records this object's current y as that
 * reference. Until Init runs, the reference is 0 and any inspector-assigned Childs are used.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollContentHidden : MonoBehaviour
{
    public ScrollRect Scroll;
    public RectTransform[] Childs;
    public RectTransform Container;
    public int TopY;
    public int BottomY;
    private float _curY;
    // Start is called before the first frame update
    void Start()
    {
        Scroll.onValueChanged.AddListener(OnScrollValueChanged);
    }

    public void Init()
    {
        Childs = new RectTransform[Container.childCount];
        for (int i = 0; i < Childs.Length; i++)
        {
            Childs[i] = Container.GetChild(i).GetComponent<RectTransform>();
        }

        _curY = transform.position.y;
    }

    private void OnScrollValueChanged(Vector2 normalizedPosition)
    {
        for (int i = 0; i < Childs.Length; i++)
        {
            var c = Childs[i];
            // The distance is a world-space y difference. With BottomY -100 and TopY 100, a child
            // 150 above the reference is hidden and one 50 below is shown.
            var dis = c.position.y - _curY;
            if (dis < TopY && dis > BottomY)
            {
                // SetActive is called only when the state seen in the hierarchy differs from the
                // wanted one.
                if (!c.gameObject.activeInHierarchy)
                {
                    c.gameObject.SetActive(true);
                }
            }
            else
            {
                if (c.gameObject.activeInHierarchy)
                {
                    c.gameObject.SetActive(false);
                }
            }
        }
    }
}
