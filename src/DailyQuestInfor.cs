/*
 * Designer-edited asset of daily quest definitions, each with displayed content, a target count, a
 * reward and a skip price.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/DailyQuestInfors", fileName = "DailyQuestInfors")]
public class DailyQuestInfors : ScriptableObject
{
    public List<DailyQuestInfor> Rows;
}
[System.Serializable]
public class DailyQuestInfor
{
    public string Content;
    public int Target;
    public int Reward;
    public int SkipPrice;
}
