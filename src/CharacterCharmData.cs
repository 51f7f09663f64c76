/*
 * Pairs a character number, parsed from a "chr_0012"-style ID, with a charm value.
 */
using UnityEngine;

//==============================================================================
/**
 * キャラ属性と魅力値用のクラス
 */
public class CharacterCharmData
{
	public int CharaType;
	public int Charm;
	public CharacterCharmData(string chara_id, int charm)
	{
		CharaType = CharacterCardData.GetCharaNumber(chara_id);
		Charm = charm;
	}
}
