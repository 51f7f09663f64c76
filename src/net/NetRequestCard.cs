/*
 * Request bodies for the card endpoints. Each is a serializable RequestBase subclass whose public
 * fields JsonUtility writes under their own names, and its ToString returns that JSON.
 */
using System;
using System.Collections.Generic;

namespace net
{

// リクエストデータ

	[Serializable]
	public class RequestCardModifyTeam : drop.RequestBase
	{
		public int mainTeamId;
		public List<TeamInfo> teams;
		/// <summary>
		/// The same pair of favorite lists that RequestCardModifyFavorites sends alone, here sent
		/// together with the team change.
		/// </summary>
		public List<long> favoriteUids;
		public List<long> unfavoriteUids;

		public RequestCardModifyTeam()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestCardFavorite : drop.RequestBase
	{
		/// <summary>
		/// Favorite and unfavorite each take one card; the modify requests take lists.
		/// </summary>
		public long cardUid;

		public RequestCardFavorite()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestCardUnfavorite : drop.RequestBase
	{
		public long cardUid;

		public RequestCardUnfavorite()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestCardModifyFavorites : drop.RequestBase
	{
		public List<long> favoriteUids;
		public List<long> unfavoriteUids;

		public RequestCardModifyFavorites()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestCardComposite : drop.RequestBase
	{
		public long cardUid;
		public List<long> materialUids;

		public RequestCardComposite()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestCardEvolution : drop.RequestBase
	{
		public long cardUid;
		public List<long> materialUids;

		public RequestCardEvolution()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestCardSell : drop.RequestBase
	{
		/// <summary>
		/// Several card uids go in one request.
		/// </summary>
		public List<long> cardUids;

		public RequestCardSell()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

}
