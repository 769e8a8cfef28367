/*
 * Designer-edited asset of gem shop entries, each with a name, an int Value, a Price kept as text,
 * a Key and a Sprite.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Datas/ShopGemInfors", fileName = "ShopGemInfors")]
public class ShopGemInfors : ScriptableObject
{
    public List<ShopGemInfor> Rows;
}
[System.Serializable]
public class ShopGemInfor
{
    public string Name;
    public int Value;
    public string Price;
    public string Key;
    public Sprite Sprite;
}
