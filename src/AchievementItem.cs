/*
 * Puts one achievement record's name and description text into this row's two labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementItem : MonoBehaviour
{
    [SerializeField] Text _txtName;
    [SerializeField] Text _txtContent;

    public void Init(AchievenemtInfor infor)
    {
        _txtContent.text = infor.Text;
        _txtName.text = infor.Name;
    }
}
