/*
 * Destroys this icon once the available running slot count exceeds GameDefine.MaxRunningSlots. It
 * checks on start and on each change event, and unsubscribes when destroyed.
 */
using UnityEngine;

public class IconPlusRunningPark : MonoBehaviour
{
    void Start()
    {
        GameData.Instance.CarData.OnNumRunSlotAvaibleChange += UpdateState;
        UpdateState();
    }
    void UpdateState()
    {
        if (GameData.Instance.CarData.NumRunSlotAvaible > GameDefine.MaxRunningSlots)
        {
            Destroy(gameObject);
        }
    }
    void OnDestroy()
    {
        GameData.Instance.CarData.OnNumRunSlotAvaibleChange -= UpdateState;
    }
}
