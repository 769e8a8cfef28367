/*
 * Toggles a persisted debug flag when the attached UI element is held for more than five seconds,
 * and exposes that flag through IsDebug. Pointer down records the press time and pointer up clears
 * it, while Update checks each frame whether the hold has lasted long enough. IsDebug reads as 1
 * only when the stored preference is 1 and TestSceneController.HasTestScene is true, and without a
 * test scene the component removes itself in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ActiveDebug : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public GameObject prefab;
    private float startTime;
    private bool isPress;
    private GameObject obj;
    public static int IsDebug
    {
        get
        {
            // Writing stores the raw value, but reading still yields 0 whenever no test scene
            // exists, whatever was saved.
            if (PlayerPrefs.GetInt(nameof(IsDebug), 0) == 1 && TestSceneController.HasTestScene)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        set
        {
            PlayerPrefs.SetInt(nameof(IsDebug), value);
        }
    }
    void OnEnable()
    {
    }

    void Start()
    {
        if (!TestSceneController.HasTestScene)
        {
            Destroy(this);
        }
        if (IsDebug == 1)
        {
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isPress && Time.time - startTime > 5)
        {
            if (IsDebug == 0)
            {
                IsDebug = 1;
                // Clearing isPress makes one hold toggle only once; the user must release and
                // press again to switch back.
                isPress = false;
                NotifyManager.Instance.ShowNotify("Active debug");
                MyAnalytics.Instance.LogActivateCheat();
                startTime = Time.time;
            }
            else
            {
                IsDebug = 0;
                isPress = false;
                NotifyManager.Instance.ShowNotify("Remove debug");
                startTime = Time.time;
            }
        }
    }
    void AddReport()
    {
        if (obj == null)
        {
            obj = Instantiate(prefab);
        }
    }



    public void OnPointerDown(PointerEventData eventData)
    {
        startTime = Time.time;
        isPress = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPress = false;
    }
}
