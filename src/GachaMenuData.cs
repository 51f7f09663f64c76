/*
 * Holds the gacha lineup and the player's balances for the gacha menu. Init fills MasterList
 * either from the master data when logged in, keeping entries with data_type 1, or from four fixed
 * entries, and then ReformatList groups it into PayList and FreeList for display. InitUserData
 * separately fills User from the player's saved resources and character count, or from fixed
 * values when not logged in.
 */
using UnityEngine;
using System.Collections.Generic;

//データ処理クラス
public class GachaMenuData : MonoBehaviour 
{
	//グリッド情報
	private List<net.MasterGacha> MasterList = new List<net.MasterGacha>();
	/// <summary>
	/// Each inner list holds one group_id of entries paid in itm_jewel, ordered by ascending
	/// draw_count.
	/// </summary>
	public List<List<net.MasterGacha>> PayList = new List<List<net.MasterGacha>>();
	public List<List<net.MasterGacha>> FreeList = new List<List<net.MasterGacha>>();
	
	//ユーザー情報
	public UserT User = new UserT();
	/// <summary>
	/// Balances and card-box figures read by the menu screens; the initial values here remain until
	/// InitUserData runs.
	/// </summary>
	public class UserT
	{
		public int FreeJewel = 14;
		public int PayJewel = 16;
		public int AgeageCoin = 4096;
		public int Stamina = 15;
		
		public int CardCnt = 35;
		public int CardBoxSize = 50;
	}
	
	public void Init()
	{
		if(Logined.Instance.IsLogined)
		{
			var master = WebMasterData.Instance.Master;
			if (master != null && master.masterGacha != null) 
			{
				foreach(var masterGgacha in master.masterGacha)
				{
					if(masterGgacha.data_type == 1)
					{
						MasterList.Add(masterGgacha);
					}
				}
			}
		}
		else
		{
			MakeDummyData();
		}
		
		// Nothing clears MasterList, PayList or FreeList, so each call to Init appends to what is
		// already there.
		ReformatList();
	}

	//表示用リストの再成型
	private void ReformatList()
	{
		//グルーピング
		foreach(var data in MasterList)
		{
			// Entries whose cost_item_id is neither itm_jewel nor itm_agepo end up in neither
			// list.
			if(data.cost_item_id == "itm_jewel")
			{
				bool find = false;
				for(int i=0; i<PayList.Count; i++)
				{
					// A group is matched by the group_id of its first element, and new groups are
					// appended in order of first appearance.
					if(PayList[i][0].group_id == data.group_id)
					{
						PayList[i].Add(data);
						find = true;
						break;
					}
				}
				if(find == false){ List<net.MasterGacha> inner = new List<net.MasterGacha>(); inner.Add(data); PayList.Add(inner); }
			}
			else if(data.cost_item_id == "itm_agepo")
			{
				bool find = false;
				for(int i=0; i<FreeList.Count; i++)
				{
					if(FreeList[i][0].group_id == data.group_id)
					{
						FreeList[i].Add(data);
						find = true;
						break;
					}
				}
				if(find == false){ List<net.MasterGacha> inner = new List<net.MasterGacha>(); inner.Add(data); FreeList.Add(inner); }
			}
		}
		
		//ソート
		foreach(var dat1 in PayList)
		{
			// Sorted ascending by draw_count, so the fixed entries give group 1 as gch_01_001 (1
			// draw) then gch_01_002 (11 draws), even though gch_01_002 is added first.
			dat1.Sort( ( a , b ) => { return a.draw_count - b.draw_count; } ); 
		}
		foreach(var dat2 in FreeList)
		{
			dat2.Sort( ( a , b ) => { return a.draw_count - b.draw_count; } ); 
		}
		
		for(int i=0; i<PayList.Count; i++)
		{
			for(int j=0; j<PayList[i].Count; j++)
			{
				print("id=" + PayList[i][j].id + ":" + PayList[i][j].cost_item_id + ":group=" + PayList[i][j].group_id + ":cnt=" + PayList[i][j].draw_count);
			}
		}
		
		for(int i=0; i<FreeList.Count; i++)
		{
			for(int j=0; j<FreeList[i].Count; j++)
			{
				print("id=" + FreeList[i][j].id + ":" + FreeList[i][j].cost_item_id + ":group=" + FreeList[i][j].group_id + ":cnt=" + FreeList[i][j].draw_count);
			}
		}
	}
	
	//サーバと接続しない場合によるダミー値
	private void MakeDummyData()
	{
		for(int i=0; i<4; i++)
		{
			net.MasterGacha data = new net.MasterGacha();
			// The case labels do not follow the loop index, so the entries are added in the order
			// gch_01_002, gch_01_001, gch_02_002, gch_02_001.
			switch(i)
			{
			case 1: data.id = "gch_01_001"; data.cost_item_id = "itm_jewel"; data.cost_count = 20;   data.draw_count = 1;  data.group_id = "1"; break;
			case 0: data.id = "gch_01_002"; data.cost_item_id = "itm_jewel"; data.cost_count = 200;  data.draw_count = 11; data.group_id = "1"; break;
			case 3: data.id = "gch_02_001"; data.cost_item_id = "itm_agepo"; data.cost_count = 200;  data.draw_count = 1;  data.group_id = "2"; break;
			case 2: data.id = "gch_02_002"; data.cost_item_id = "itm_agepo"; data.cost_count = 2000; data.draw_count = 11; data.group_id = "2"; break;
			}
			
			MasterList.Add(data);
		}
	}

	//ユーザーデータの初期化
	public void InitUserData()
	{
		if(Logined.Instance.IsLogined)
		{
			User.FreeJewel   = UserPrefs.Instance.User.Resource.freeJewel;
			User.PayJewel    = UserPrefs.Instance.User.Resource.payJewel;
			User.AgeageCoin  = UserPrefs.Instance.User.Resource.ageageCoin;
			User.Stamina     = UserPrefs.Instance.User.Resource.stamina;
			User.CardCnt     = CharacterData.Instance.GetCharaCount();
			User.CardBoxSize = UserPrefs.Instance.User.CardBoxMax;
			print("CardCnt=" + User.CardCnt + " CardBoxSize=" + User.CardBoxSize);
		}
		else
		{
			User.FreeJewel   = 140;
			User.PayJewel    = 160;
			User.AgeageCoin  = 4000;
			User.Stamina     = 15;
			User.CardCnt     = 35;
			User.CardBoxSize = 50;
		}
	}
}
