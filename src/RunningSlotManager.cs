/*
 * Shows the number of cars on the road against the number of open running slots, and a plus icon
 * while more slots can still be opened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RunningSlotManager : MonoBehaviour
{
    public Text TxtValue;
    public List<GameObject> objs;
    private List<Image> _imgs;
    [SerializeField]
    private GameObject _plusIcon;
    /// <summary>
    /// Sizes each listed image through GameHelper with width 30 and keeps the images in _imgs.
    /// </summary>
    private void Awake()
    {
        _imgs = new List<Image>();
        foreach (var obj in objs)
        {
            var img = obj.GetComponent<Image>();
            GameHelper.SetSizeFollowWidth(img,30);
            _imgs.Add(img);
        }
    }

    public void Init(int number)
    {
        var max = GameData.Instance.CarData.NumRunSlotAvaible;
        TxtValue.text = $"{number}/{max}";
        // The plus icon is shown only while the open count is below MaxRunningSlots.
        _plusIcon.SetActive(max<GameDefine.MaxRunningSlots);
    }

    /// <summary>
    /// Replaces only the last character with the new maximum, so "3/4" becomes "3/5".
    /// </summary>
    public void UpdateMaxRunningSlot()
    {
        TxtValue.text = TxtValue.text.Remove(TxtValue.text.Length - 1, 1) + GameData.Instance.CarData.NumRunSlotAvaible;
    }

    /// <summary>
    /// Shows one less than the number passed in: 4 displays as 3.
    /// </summary>
    public void AddNewSlot(int number)
    {
        number--;
        Init(number);
    }

    public void SetNumCarOnRoad(int number)
    {
        Init(number);
    }
}
