/*
 * Designer-edited asset listing achievement rows; each row has a type, name, text and a double
 * Value that defaults to 1.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/AchievenemtInfors", fileName = "AchievenemtInfors")]
public class AchievenemtInfors : ScriptableObject
{
    public List<AchievenemtInfor> Rows;
}

[System.Serializable]
public class AchievenemtInfor
{
    public string Type;
    public string Name;
    public string Text;
    public double Value = 1;
}
