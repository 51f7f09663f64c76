/*
 * Defines inspector-editable records that map a selected stage to the area and stage pairs it
 * opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//////////////////////////////////////////////////
///////////// ストーリー開放条件 //////////////////
//////////////////////////////////////////////////
// 3期最終エリアのストーリー開放ケース数
// MapDataの複数開放で開くステージの数

[System.Serializable]			// インスペクタで編集するときに必要
public class MapStageOpenDataUnit
{
	public int Area;		// エリア
	public int Stage;		// 開放するステージ

	public MapStageOpenDataUnit(int area, int stage)
	{
		this.Area = area;
		this.Stage = stage;
	}
}

[System.Serializable]			// インスペクタで編集するときに必要
public class MapStageOpenData
{		
	public int Stage;											// 選択するステージ
	/// <summary>
	/// Defaults to one entry with area 0 and stage 0, so a new record starts with a single element.
	/// </summary>
	public MapStageOpenDataUnit[] List = new MapStageOpenDataUnit[]{ new MapStageOpenDataUnit(0,0) };	// 開くステージ
}
