/*
 * Request bodies for starting a story puzzle and reporting its result, written as JSON by
 * ToString.
 */
using System;
using System.Collections.Generic;

namespace net
{

// リクエストデータ

	[Serializable]
	public class RequestStoryPuzzleStart : drop.RequestBase
	{
		public int teamId;
		public string storyId;

		public RequestStoryPuzzleStart()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestStoryPuzzleResult : drop.RequestBase
	{
		public string gameId;
		public int likePoint;
		public int ageageCoin;
		public int endState;
		public int isPerfect;
		public int isDorama;
		/// <summary>
		/// JsonUtility writes these entries only when RewardInfo is itself a serializable type with
		/// public fields.
		/// </summary>
		public List<RewardInfo> rewards;

		public RequestStoryPuzzleResult()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

}
