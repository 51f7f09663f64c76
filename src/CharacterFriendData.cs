/*
 * Holds a piece's empathy level; Setup stores the bounds, which UpdateLevel passes with a card
 * level and its cap to CharacterCardData.GetFriendLevel to recompute Level.
 */
using UnityEngine;
using System;
using SsAdvantage;

[Serializable]
public class CharacterFriendData {

	// マスター情報
	public int PieceId;
	// 共感度
	public int Level;
	// マスター情報
	public int LevelMin;
	public int LevelMax;

	// Use this for initialization
	public CharacterFriendData(int piece=0, int lv=0) {
		PieceId = piece;
		Level = lv;
	}

	public void Setup(int min, int max) {
		LevelMin = min;
		LevelMax = max;
	}

	public void UpdateLevel(int lv, int lv_max) {
		Level = CharacterCardData.GetFriendLevel(lv, lv_max, LevelMin, LevelMax);
	}
}
