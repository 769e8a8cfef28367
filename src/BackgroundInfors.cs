/*
 * Designer-edited asset listing backgrounds with a name, an icon, a flag for unlocking by car
 * level, and a gem price defaulting to 1.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/BackgroundInfors", fileName = "BackgroundInfors")]
public class BackgroundInfors : ScriptableObject
{
    public List<BackgroundInfor> Rows;
}
[System.Serializable]
public class BackgroundInfor
{
    public string Name;
    public Sprite Icon;
    public bool IsUnlockByCarLevel;
    public int GemPrice = 1;
}
