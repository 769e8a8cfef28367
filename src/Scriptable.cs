/*
 * Asset types holding the car stat table and the experience level table; GameData references one
 * of each.
 */
using System.Collections.Generic;
using UnityEngine;

//---------CARS-------------
[CreateAssetMenu(menuName = "Datas/CarsInfor", fileName = "CarsInfor")]
public class CarsInfor : ScriptableObject
{
	public List<CarInfor> Cars = new List<CarInfor>();
}

[CreateAssetMenu(menuName = "Datas/ExpInfors", fileName = "ExpInfors")]
public class ExpInfors : ScriptableObject
{
	public List<ExpInfor> Levels = new List<ExpInfor>();
}
