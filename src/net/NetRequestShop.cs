/*
 * Request bodies for the shop calls, each written as JSON by ToString with its public fields as
 * keys.
 */
using System;

namespace net
{

// リクエストデータ

	[Serializable]
	public class RequestShopGacha : drop.RequestBase
	{
		public string gachaId;
		/// <summary>
		/// Number of lots drawn from the gacha named by gachaId.
		/// </summary>
		public int lotCount;

		public RequestShopGacha()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestShopExpandBox : drop.RequestBase
	{
		/// <summary>
		/// Box expansion and stamina recovery send no fields of their own.
		/// </summary>
		public RequestShopExpandBox()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestShopRecoverStamina : drop.RequestBase
	{
		public RequestShopRecoverStamina()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestShopPurchase : drop.RequestBase
	{
		public string productId;
		/// <summary>
		/// Receipt and signature go as separate strings beside productId.
		/// </summary>
		public string receipt;
		public string signature;

		public RequestShopPurchase()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

}
