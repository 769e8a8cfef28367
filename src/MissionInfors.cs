/*
 * Designer-edited asset of mission definitions, each with a MissionType, text, and a Reward and a
 * Value that both default to 1.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/MissionInfors", fileName = "MissionInfors")]
public class MissionInfors : ScriptableObject
{
    public List<MissionInfor> Rows;

}
[System.Serializable]
public class MissionInfor
{
    public MissionType Type;
    public string Text;
    public int Reward = 1;
    public int Value = 1;
}
