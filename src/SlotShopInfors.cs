/*
 * Asset holding one price per slot row; GameData keeps one for parking slots and one for running
 * slots.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SlotShopInfor
{
    public double Price;
}

[CreateAssetMenu(menuName = "Datas/SlotShopInfors", fileName = "SlotShopInfors")]
public class SlotShopInfors : ScriptableObject
{
    public List<SlotShopInfor> Rows = new List<SlotShopInfor>();
}
