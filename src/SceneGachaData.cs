/*
 * Fetches the cards of one gacha draw and exposes them as GachaCard. When logged in it calls
 * ShopGacha and fills the list in the callback; otherwise it builds fixed local entries at once.
 * WebAPIDone and WebAPIOk are the flags callers poll: Done means the attempt has ended, and Ok
 * that it succeeded. A successful response also registers the cards with CharacterData, copies the
 * list into GachaResultData.GachaCardSave and updates the resource info.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneGachaData : MonoBehaviour
{
	[HideInInspector]
	public bool WebAPIDone;
	[HideInInspector]
	public bool WebAPIOk;

	public List<GachaCardT> GachaCard = new List<GachaCardT>();

	[System.Serializable]
	public class GachaCardT
	{
		public RarityT Rarity;
		public net.CardInfo Card = new net.CardInfo();
	}

	/// <summary>
	/// Both flags are cleared before the request so that a caller polling them cannot see the
	/// previous attempt's result.
	/// </summary>
	public void GachaCardInit(string gacha_id, int gacha_cnt)
	{
		WebAPIDone = false;
		WebAPIOk = false;
		// GachaCard is cleared here, so the list holds only the cards of this draw.
		GachaCard.Clear();
		if (Logined.Instance.IsLogined)
		{
			net.WebAPI.ShopGacha(ShopGachaCallback, gacha_id, gacha_cnt);
		}
		else
		{
			MakeDummyData(gacha_cnt);
			WebAPIDone = true;
			WebAPIOk = true;
		}
	}

	private void ShopGachaCallback(net.ResponseShopGacha response, int error_code)
	{
		print("---ResponseShopGacha: err=" + error_code + " statusCode=" + response.statusCode);
		if (error_code == 0 && response.statusCode == 0)
		{
			if (response.cards != null)
			{
				CharacterData.Instance.AddCardInfo(response.cards);
				net.ResponseMasterGetList master = WebMasterData.Instance.Master;
				// If any master list is missing, no cards are added, but the call still ends as a
				// success.
				if (master != null && master.masterCard != null && master.masterCharacter != null)
				{
					for (int i = 0; i < response.cards.Count; i++)
					{
						net.MasterCard card = master.masterCard.Find(a => a.id == response.cards[i].cardId);
						// Cards with no master entry are skipped, so GachaCard can hold fewer
						// cards than the response.
						if (card != null)
						{
							GachaCardT new_data = new GachaCardT();

							new_data.Card.uid = response.cards[i].uid;
							new_data.Card.cardId = response.cards[i].cardId;
							new_data.Card.level = response.cards[i].level;
							new_data.Card.exp = response.cards[i].exp;
							new_data.Card.luckPoint = response.cards[i].luckPoint;
							new_data.Card.favorite = response.cards[i].favorite;
							new_data.Card.isNew = response.cards[i].isNew;

							// Each band of RARE_PLUS_MAX + 1 master rarities maps to one RarityT,
							// counting from master rarity 1; were RARE_PLUS_MAX 2, rarities 1 to 3
							// would give 0 and rarity 4 would give (4 - 1) / 3 = 1.
							new_data.Rarity = (RarityT)((card.rarity - 1) / (CharacterCardData.RARE_PLUS_MAX + 1));

							GachaCard.Add(new_data);
						}
						else
						{
							print("masterCard: id=" + response.cards[i].cardId + " NotFind!");
						}
					}

					for (int i = 0; i < GachaCard.Count; i++)
					{
						print(i + ": " + GachaCard[i].Card.cardId + " : " + GachaCard[i].Rarity.ToString());
					}

					GachaResultData.GachaCardSave.Clear();
					for (int i = 0; i < GachaCard.Count; i++)
					{
						GachaResultData.GachaCardSave.Add(GachaCard[i]);
					}
				}
			}
			UserPrefs.Instance.WebSetResourceInfo(response.resource);

			WebAPIDone = true;
			WebAPIOk = true;
		}
		else
		{
			// WebAPIDone stays false here; the error dialog's retry or close calls RetryCallback
			// to end the attempt.
			WebApiErrorDialogCommand.Instance.SetRetryAction(RetryCallback);
			WebApiErrorDialogCommand.Instance.SetCloseAction(RetryCallback);
			return;
		}
	}

	private void RetryCallback()
	{
		drop.Web.SetRetryMode(true);
		// Done without Ok makes the polling loop in SceneGachaChara call GachaCardInit again.
		WebAPIDone = true;
	}

	/// <summary>
	/// Indices 0 to 10 get fixed entries; any index past 10 adds a card with default fields.
	/// </summary>
	private void MakeDummyData(int gacha_cnt)
	{
		for (int i = 0; i < gacha_cnt; i++)
		{
			GachaCardT new_data = new GachaCardT();
			switch (i)
			{
			case 0:
				new_data.Card.cardId = "cad_01_0126_0001";
				new_data.Card.level = 1;
				new_data.Card.isNew = 1;
				new_data.Rarity = RarityT.N;
				break;
			case 1:
				new_data.Card.cardId = "cad_01_0128_0001";
				new_data.Card.level = 1;
				new_data.Card.isNew = 1;
				new_data.Rarity = RarityT.N;
				break;
			case 2:
				new_data.Card.cardId = "cad_01_0123_0001";
				new_data.Card.level = 1;
				new_data.Card.isNew = 1;
				new_data.Rarity = RarityT.N;
				break;
			case 3:
				new_data.Card.cardId = "cad_01_0123_0001";
				new_data.Card.level = 1;
				new_data.Card.isNew = 1;
				new_data.Rarity = RarityT.N;
				break;
			case 4:
				new_data.Card.cardId = "cad_13_0001_0001";
				new_data.Card.level = 1;
				new_data.Card.isNew = 1;
				new_data.Rarity = RarityT.PPR;
				break;
			case 5:
				new_data.Card.cardId = "cad_01_0123_0001";
				new_data.Card.level = 1;
				new_data.Card.isNew = 1;
				new_data.Rarity = RarityT.N;
				break;
			case 6:
				new_data.Card.cardId = "cad_01_0129_0001";
				new_data.Card.level = 1;
				new_data.Card.isNew = 1;
				new_data.Rarity = RarityT.N;
				break;
			case 7:
				new_data.Card.cardId = "cad_07_0105_0001";
				new_data.Card.level = 1;
				new_data.Card.isNew = 1;
				new_data.Rarity = RarityT.SR;
				break;
			case 8:
				new_data.Card.cardId = "cad_01_0129_0001";
				new_data.Card.level = 1;
				new_data.Card.isNew = 1;
				new_data.Rarity = RarityT.N;
				break;
			case 9:
				new_data.Card.cardId = "cad_01_0126_0001";
				new_data.Card.level = 1;
				new_data.Card.isNew = 1;
				new_data.Rarity = RarityT.N;
				break;
			case 10:
				new_data.Card.cardId = "cad_01_0123_0001";
				new_data.Card.level = 1;
				new_data.Card.isNew = 1;
				new_data.Rarity = RarityT.N;
				break;
			}
			GachaCard.Add(new_data);
		}
	}
}
