/*
 * Holds the card list and the KumaSerif lines used to show gacha results. GachaCardSave is static,
 * so it outlives any one instance or scene. GachaCardInit copies it into the instance's GachaCard
 * when logged in, and otherwise builds a fixed list of gacha_cnt placeholder cards. InitKumaSerif
 * replaces both default lines with one server message when logged in.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaResultData : MonoBehaviour
{
	//! ガチャ結果_カード表示用
	public List<SceneGachaData.GachaCardT>	GachaCard	= new List<SceneGachaData.GachaCardT>();
	//! クマ.セリフ表示用
	public string[]	KumaSerif = new string[]

	{	//! デフォルトのセリフが入ったパラメータ1
		"結果はどうだった\nクマか～？",
		//! デフォルトのセリフが入ったパラメータ2
		"結果はどうだった\nクマか～？"
	};

	//! ガチャ結果
	public static List<SceneGachaData.GachaCardT>	GachaCardSave	= new List<SceneGachaData.GachaCardT>();

	//! クマ.セリフをLogin時のメッセージで上書き
	public void InitKumaSerif()
	{
		if(Logined.Instance.IsLogined)
		{
			// Both entries get the same message, 89.
			for(int i=0; i<2; i++)
			{
				KumaSerif[i] = WebMasterData.Instance.GetMessage(89);
			}
		}
	}

	//! ガチャ結果 初期化
	public void GachaCardInit(int gacha_cnt)
	{
		if(Logined.Instance.IsLogined)
		{
			// Cleared first so that repeated calls do not add the saved cards twice; the cards are
			// copied in saved order.
			GachaCard.Clear();
			for(int i=0; i<GachaCardSave.Count; i++)
			{
				GachaCard.Add(GachaCardSave[i]);
			}
		}
		else
		{
			MakeDummyData(gacha_cnt);
		}
	}

	//! 未Login時のダミーデータ生成
	private void MakeDummyData(int gacha_cnt)
	{
		GachaCard.Clear();
		// Only indices 0 to 10 have set fields; when gacha_cnt is above 11, the later entries are
		// added with no fields set, and 0 gives an empty list.
		for(int i=0; i<gacha_cnt; i++)
		{
			SceneGachaData.GachaCardT p = new SceneGachaData.GachaCardT();
			switch(i)
			{
				case 0:
					p.Card.cardId = "cad_01_0126_0001";
					p.Card.level = 1;
					p.Card.isNew = 1;
					p.Rarity = RarityT.N;
					break;
				case 1:
					p.Card.cardId = "cad_01_0128_0001";
					p.Card.level = 1;
					p.Card.isNew = 1;
					p.Rarity = RarityT.N;
					break;
				case 2:
					p.Card.cardId = "cad_01_0123_0001";
					p.Card.level = 1;
					p.Card.isNew = 1;
					p.Rarity = RarityT.N;
					break;
				case 3:
					p.Card.cardId = "cad_01_0123_0001";
					p.Card.level = 1;
					p.Card.isNew = 1;
					p.Rarity = RarityT.N;
					break;
				case 4:
					p.Card.cardId = "cad_13_0001_0001";
					p.Card.level = 1;
					p.Card.isNew = 1;
					p.Rarity = RarityT.PPR;
					break;
				case 5:
					p.Card.cardId = "cad_01_0123_0001";
					p.Card.level = 1;
					p.Card.isNew = 1;
					p.Rarity = RarityT.N;
					break;
				case 6:
					p.Card.cardId = "cad_01_0129_0001";
					p.Card.level = 1;
					p.Card.isNew = 1;
					p.Rarity = RarityT.N;
					break;
				case 7:
					p.Card.cardId = "cad_07_0105_0001";
					p.Card.level = 1;
					p.Card.isNew = 1;
					p.Rarity = RarityT.SR;
					break;
				case 8:
					p.Card.cardId = "cad_01_0129_0001";
					p.Card.level = 1;
					p.Card.isNew = 1;
					p.Rarity = RarityT.N;
					break;
				case 9:
					p.Card.cardId = "cad_01_0126_0001";
					p.Card.level = 1;
					p.Card.isNew = 1;
					p.Rarity = RarityT.N;
					break;
				case 10:
					p.Card.cardId = "cad_01_0123_0001";
					p.Card.level = 1;
					p.Card.isNew = 1;
					p.Rarity = RarityT.N;
					break;
			}
			// Added after the switch, so every index up to gacha_cnt gets an entry.
			GachaCard.Add(p);
		}
	}
}
