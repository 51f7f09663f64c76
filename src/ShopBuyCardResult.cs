/*
 * Shows the outcome of a card box expansion, using the values ShopBuyCard's callback wrote into
 * Main.Data, then returns to the top menu. OnHud switches the shop UI to the BuyCardResult mode
 * and fills the labels. OK and close both run ClickClose and differ only in sound; Touched blocks
 * repeat taps.
 */
using UnityEngine;
using System.Collections;

//======================================================
//カードボックス拡張購入結果
//======================================================
public class ShopBuyCardResult : MonoBehaviour {
	public GameObject	ModeBuyCardResultRoot;	//カードボックス拡張購入結果のUI大元

	//ラベル
	public UILabel		BuyCardText;
	public UILabel		OwnedNumText;
	public UILabel		FreeStoneValue;
	public UILabel		BuyStoneValue;
	
	public Transform[]	AnchorObj;		//アンカー位置設定オブジェクト
	//必要変数
	private ShopMain	Main;
	private bool		Touched = false;

	/// <summary>
	/// 起動時初期化
	/// </summary>
	void Awake()
	{
		//親スクリプト取得
		Main = GetComponent<ShopMain>();
		
		//アンカー位置を設定する
		SetAnchorObj();
	}
	
	/// <summary>
	/// アンカー位置を設定する
	/// </summary>
	void SetAnchorObj()
	{
		UIRoot ui_root = ModeBuyCardResultRoot.GetComponent<UIRoot>();
		for(int i = 0; i < AnchorObj.Length; i++){
			Vector3 pos = AnchorObj[i].localPosition;
			pos.y = Common.CalcAnchorPos( ui_root, pos.y );
			AnchorObj[i].localPosition = pos;
		}
	}

	/// <summary>
	/// メニューHUD処理
	/// </summary>
	public void OnHud()
	{
		Main.SetUiRoot( ShopMain.ModeT.BuyCardResult );
		Main.SetTitle( ShopMain.ModeT.BuyCardResult );
		Main.SetOtherObj( ShopMain.ModeT.BuyCardResult );
		Main.SetBg( ShopMain.ModeT.BuyCardResult );
		MakeHud();

		Header.Instance.Close();
		Footer.Instance.Close();

		Touched = false;
	}

	/// <summary>
	/// HUD作成
	/// </summary>
	void MakeHud()
	{
		//文章を設定する
		string msg = WebMasterData.Instance.GetMessage( 67 );
		// Fills {0} with the stone cost and {1} with the expansion amount. The box count in the
		// second message is the value stored after the server reply.
		msg = msg.Replace( "{0}", Main.Data.Card.UseStone.ToString() );
		msg = msg.Replace( "{1}", Main.Data.Card.BuyCard.ToString() );
		BuyCardText.text = msg;
		string msg2 = WebMasterData.Instance.GetMessage( 68 );
		msg2 = msg2.Replace( "{0}", Main.Data.Card.NowBoxCnt.ToString() );
		OwnedNumText.text = msg2;
		
		// Balances appear here as plain numbers, without the before-and-after color tags of the
		// confirmation screen.
		FreeStoneValue.text = Main.Data.User.FreeJewel.ToString();
		BuyStoneValue.text = Main.Data.User.PayJewel.ToString();
	}
	
	/// <summary>
	/// 表示/非表示
	/// </summary>
	public void SetActive( bool active )
	{
		ModeBuyCardResultRoot.SetActive( active );
	}

	/// <summary>
	/// OK
	/// </summary>
	public void OnClickOk()
	{
		if( Touched == false ){
			ss_uo.GetSound().PlaySe( "SE_OK" );
			StartCoroutine( ClickClose() );
		}
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void OnClickClose()
	{
		if( Touched == false ){
			ss_uo.GetSound().PlaySe( "SE_CANCEL" );
			StartCoroutine( ClickClose() );
		}
	}
	IEnumerator ClickClose()
	{
		// Set before the 0.2 s wait, so a second tap in that time starts no second coroutine.
		Touched = true;
		yield return new WaitForSeconds( 0.2f );

		Main.Mode = ShopMain.ModeT.TopMenu;
		Main.TopMenu.OnHud();
	}
}
