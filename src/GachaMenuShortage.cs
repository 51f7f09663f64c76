/*
 * Shows the panel for not having enough currency over the gacha menu. GachaMenuMain's ClickGacha
 * calls OnHud, which switches the shared roots to Shortage, fills the pay or free layout (chosen
 * by Main.Mode) with the required cost and current balances, and closes the header and footer. The
 * shop button leaves the scene. OK and close both wait the 0.2-second tap delay and then return to
 * the menu through MenuMain.OnHud, with Touched blocking further taps meanwhile.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GachaMenuShortage : MonoBehaviour
{
	/* Inspector */
	public GameObject ModeShortageRoot = null;
	public UILabel ShortageText = null;
	public GameObject FreeStone = null;
	public GameObject PayStone = null;
	public GameObject AgeAgeCoin = null;
	public GameObject StoneButton = null;
	public GameObject AgeAgeButton = null;
	public Transform[] AnchorObj = null;

	/* Field */
	private ss_SceneManager	m_scene_mana;
	private GachaMenuMain	Main = null;
	/// <summary>
	/// OnHud sets this back to false each time the panel is shown, so a lock left from the last
	/// close does not carry over.
	/// </summary>
	private bool			Touched = false;

	void Awake()
	{
		/* オブジェクト取得 */
		m_scene_mana	= FindObjectOfType<ss_SceneManager>();
		Main			= GetComponent<GachaMenuMain>();

		/* 座標調整 */
		SetAnchorObj();
	}

	//! アンカー座標を計算して再設置
	private void SetAnchorObj()
	{
		UIRoot	uiroot = ModeShortageRoot.GetComponent<UIRoot>();
		for(int i=0; i<AnchorObj.Length; i++)
		{
			Vector3	pos = AnchorObj[i].localPosition;
			// Only y is recalculated against the UIRoot on ModeShortageRoot; x and z are kept.
			pos.y = Common.CalcAnchorPos(uiroot, pos.y);
			AnchorObj[i].localPosition = pos;
		}
	}

	/* =============================================== */
	/* HUD
	   =============================================== */
	//! Mode時のHUD表示
	public void OnHud()
	{
		Main.SetUiRoot(GachaMenuMain.ModeT.Shortage);
		Main.SetObjs(GachaMenuMain.ModeT.Shortage);
		Main.SetBg(GachaMenuMain.ModeT.Shortage);

		MakeHud();
		Header.Instance.Close();
		Footer.Instance.Close();

		Touched = false;
	}

	//! HUD生成
	private void MakeHud()
	{
		// Any Mode other than PayGacha uses the free layout.
		if(Main.Mode == GachaMenuMain.ModeT.PayGacha) MakePayHud();
		else MakeFreeHud();
	}

	//! HUD生成
	private void MakePayHud()
	{
		FreeStone.SetActive(true);
		PayStone.SetActive(true);
		AgeAgeCoin.SetActive(false);
		StoneButton.SetActive(true);
		AgeAgeButton.SetActive(false);

		string str = WebMasterData.Instance.GetMessage(86);		//! 必要公式ジュエル数：{0}
		// Replaces the "{0}" placeholder with the cost; a message without it is shown unchanged.
		ShortageText.text = str.Replace("{0}", Main.GachaCost.ToString());

		// Each balance object holds its label as child 1.
		FreeStone.transform.GetChild(1).GetComponent<UILabel>().text		= Main.Data.User.FreeJewel.ToString();
		PayStone.transform.GetChild(1).GetComponent<UILabel>().text			= Main.Data.User.PayJewel.ToString();
	}

	//! HUD生成
	private void MakeFreeHud()
	{
		FreeStone.SetActive(false);
		PayStone.SetActive(false);
		AgeAgeCoin.SetActive(true);
		StoneButton.SetActive(false);
		AgeAgeButton.SetActive(true);

		string str = WebMasterData.Instance.GetMessage(87);		//! 必要チケット：{0}
		ShortageText.text = str.Replace("{0}", Main.GachaCost.ToString());
		AgeAgeCoin.transform.GetChild(1).GetComponent<UILabel>().text		= Main.Data.User.AgeageCoin.ToString();
	}

	//! on/off HUD
	public void SetActive(bool active)
	{
		ModeShortageRoot.SetActive(active);
	}

	/* =============================================== */
	/* EVENT
	   =============================================== */
	//! Button押下.ショップへ
	public void OnClickShop()
	{
		if(!Touched)
		{
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(ClickShop());
		}
	}

	private IEnumerator ClickShop()
	{
		// Not cleared again, because the scene is replaced.
		Touched = true;
		yield return new WaitForSeconds(0.2f);			//! ボタンの押下確認

		if(m_scene_mana) m_scene_mana.LoadSceneRoot("Shop");
		else SceneManager.LoadScene("Shop");
	}

	//! Button押下.OK
	public void OnClickOk()
	{
		if(!Touched)
		{
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(ClickClose());
		}
	}

	//! Button押下.CLOSE
	public void OnClickClose()
	{
		if(!Touched)
		{
			ss_uo.GetSound().PlaySe("SE_CLOSE");
			StartCoroutine(ClickClose());
		}
	}

	private IEnumerator ClickClose()
	{
		Touched = true;
		yield return new WaitForSeconds(0.2f);			//! ボタンの押下確認

		// Returning through the menu reopens the header and footer closed in OnHud and clears the
		// menu's Touched.
		Main.MenuMain.OnHud();
	}
}
