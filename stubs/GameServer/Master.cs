// Stand-in for the game's server: the sample master data read from master.json, and its lookups.
using System;
using System.Collections.Generic;
using System.IO;
using net;
using UnityEngine;

namespace GameServer
{
	/// <summary>
	/// master.json holds the master/get_list answer plus the gacha lotteries, which only the server reads.
	/// </summary>
	public class Master
	{
		[Serializable]
		private class LotteryFile
		{
			public List<MasterGachaLottery> masterGachaLottery;
		}

		public ResponseMasterGetList List;
		public List<MasterGachaLottery> Lottery;

		public static Master Load(string path)
		{
			string json = File.ReadAllText(path);
			Master master = new Master();
			master.List = JsonUtility.FromJson<ResponseMasterGetList>(json);
			master.Lottery = JsonUtility.FromJson<LotteryFile>(json).masterGachaLottery;
			return master;
		}

		//----------------------------------------------------------------------
		// lookups
		//----------------------------------------------------------------------
		public MasterCard Card(string id)
		{
			return List.masterCard.Find(a => a.id == id);
		}

		/// <summary>Rarity row of a card (rarity counts the pluses, three steps a grade).</summary>
		public MasterRarity Rarity(string card_id)
		{
			MasterCard card = Card(card_id);
			return (card != null) ? List.masterRarity.Find(a => a.rarity == card.rarity) : null;
		}

		public MasterStage Stage(string id)
		{
			return List.masterStage.Find(a => a.id == id);
		}

		public MasterUserRank Rank(int rank)
		{
			return List.masterUserRank.Find(a => a.rank == rank);
		}

		public int Config(string name, int def)
		{
			MasterGameConfig config = List.masterGameConfig.Find(a => a.name == name);
			return (config != null) ? int.Parse(config.value) : def;
		}

		/// <summary>Experience from level - 1 to level for a grade (1 = N ... 5 = PPR); 0 past the table.</summary>
		public int NeedExp(int grade, int level)
		{
			MasterCardLevel row = List.masterCardLevel.Find(a => a.growth_type == grade && a.level == level);
			return (row != null) ? row.exp : 0;
		}
	}
}
