/*
 * Shows the purchase confirmation for a gacha draw, then either starts the draw or routes to the
 * shortage screen. OnHud puts GachaMenuMain into Confirm mode and builds the view from Main.Mode,
 * GachaCost, GachaCnt and the balances in Main.Data.User. That build also sets IsShortage, which
 * the later Decision click reads. Decision hands the draw parameters to static fields of the next
 * scenes and loads GachaChara, while Cancel and Close return to the menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(GachaMenuMain))] 
public class GachaMenuConfirm : MonoBehaviour 
{
	public GameObject ModeConfirmRoot;
	public UILabel ConfirmText;
	
	public GameObject FreeStone;
	public GameObject PayStone;
	public GameObject AgeAgeCoin;
	
	public Transform[] AnchorObj;
	
	private ss_SceneManager m_scene_mana;
	private GachaMenuMain Main;
	private bool Touched;
	/// <summary>
	/// Set by MakePayHud or MakeFreeHud and read in ClickDecision, so it reflects the balances at
	/// the time OnHud last ran.
	/// </summary>
	private bool IsShortage;
	
	// Use this for initialization
	private void Awake()
	{
		m_scene_mana = FindObjectOfType<ss_SceneManager> ();
		Main = GetComponent<GachaMenuMain>();
		SetAnchorObj();
	}
	
	//アンカーオブジェクトを移動する
	private void SetAnchorObj()
	{
		UIRoot root_dsp = ModeConfirmRoot.GetComponent<UIRoot>();
		for(int i=0; i<AnchorObj.Length; i++)
		{
			Vector3 pos = AnchorObj[i].localPosition;
			pos.y = Common.CalcAnchorPos(root_dsp, pos.y);
			AnchorObj[i].localPosition = pos;
		}
	}
	
	public void OnHud()
	{
		Main.SetUiRoot(GachaMenuMain.ModeT.Confirm);
		Main.SetObjs(GachaMenuMain.ModeT.Confirm);
		Main.SetBg(GachaMenuMain.ModeT.Confirm);
		
		MakeHud();
		
		Header.Instance.Close();
		Footer.Instance.Close();
		
		Touched = false;
	}
	
	private void MakeHud()
	{
		// Any mode other than PayGacha is shown as a coin purchase.
		if(Main.Mode == GachaMenuMain.ModeT.PayGacha){ MakePayHud(); }
		else{ MakeFreeHud(); }
	}
	
	private void MakePayHud()
	{
		FreeStone.SetActive(true);
		PayStone.SetActive(true);
		AgeAgeCoin.SetActive(false);
		
		// The cost and the draw count fill the {0} and {1} placeholders of message 83.
		string msg = WebMasterData.Instance.GetMessage(83);
		msg = msg.Replace("{0}",Main.GachaCost.ToString());
		msg = msg.Replace("{1}",Main.GachaCnt.ToString());
		ConfirmText.text = msg;
		
		IsShortage = false;
		int freestone_before = Main.Data.User.FreeJewel;
		int paystone_before = Main.Data.User.PayJewel;
		int freestone_after  = freestone_before;
		int paystone_after   = paystone_before;
		
		// Free stones are spent first and the remainder comes out of paid stones; e.g. free 140,
		// paid 160 and cost 200 give sub = -60, so free becomes 0 and paid becomes 160 - 60 = 100.
		int num = freestone_before + paystone_before;
		if(num >= Main.GachaCost)
		{
			int sub = freestone_before - Main.GachaCost;
			if(sub >= 0){ freestone_after = sub; }
			else
			{
				paystone_after = paystone_before + sub;
				freestone_after = 0;
			}
		}
		else
		{
			// When the combined total falls short, both balances are shown as 0 and the Decision
			// click goes to the shortage screen instead of drawing.
			IsShortage = true;
			freestone_after = 0;
			paystone_after = 0;
		}
		
		// The before value and the arrow keep one colour tag, and the after value switches to the
		// second colour only when it differs from the before value.
		string freestone_txt = "[670093]" + freestone_before.ToString() + " → [-]";
		if(freestone_before == freestone_after){ freestone_txt += "[670093]";  }
		else{ freestone_txt += "[ff0000]";  }
		freestone_txt += freestone_after.ToString() + "[-]";
		// Expects the label to be the second child of the stone object.
		FreeStone.transform.GetChild(1).GetComponent<UILabel>().text = freestone_txt;
		
		string paystone_txt = "[670093]" + paystone_before.ToString() + " → [-]";
		if(paystone_before == paystone_after){ paystone_txt += "[670093]";  }
		else{ paystone_txt += "[ff0000]";  }
		paystone_txt += paystone_after.ToString() + "[-]";
		PayStone.transform.GetChild(1).GetComponent<UILabel>().text = paystone_txt;
	}
	
	private void MakeFreeHud()
	{
		FreeStone.SetActive(false);
		PayStone.SetActive(false);
		AgeAgeCoin.SetActive(true);
		
		string msg = WebMasterData.Instance.GetMessage(84);
		msg = msg.Replace("{0}",Main.GachaCost.ToString());
		msg = msg.Replace("{1}",Main.GachaCnt.ToString());
		ConfirmText.text = msg;
		
		IsShortage = false;
		int agecoin_before = Main.Data.User.AgeageCoin;
		int agecoin_after  = agecoin_before;
		
		if(agecoin_before >= Main.GachaCost)
		{
			agecoin_after = agecoin_before - Main.GachaCost;
		}
		else
		{
			IsShortage = true;
			agecoin_after = 0;
		}
		
		string agecoin_txt = "[670093]" + agecoin_before.ToString() + " → [-]";
		if(agecoin_before == agecoin_after){ agecoin_txt += "[670093]";  }
		else{ agecoin_txt += "[ff0000]";  }
		agecoin_txt += agecoin_after.ToString() + "[-]";
		AgeAgeCoin.transform.GetChild(1).GetComponent<UILabel>().text = agecoin_txt;
	}
	
	public void SetActive(bool active)
	{
		ModeConfirmRoot.SetActive(active);
	}
	
	public void OnClickDecision()
	{
		if(Touched == true){ return; }
		ss_uo.GetSound().PlaySe("SE_OK");
		StartCoroutine(ClickDecision());
	}
	
	private IEnumerator ClickDecision()
	{
		Touched = true;
		yield return new WaitForSeconds(0.2f);
		if(IsShortage == true)
		{
			Main.Shortage.OnHud();
		}
		else
		{
			// These static fields carry the mode, id and count into the GachaChara and result
			// scenes, so they must be set before the scene load below.
			SceneGachaChara.GachaMode = (int)Main.Mode;
			SceneGachaChara.GachaId  = Main.GachaId;
			SceneGachaChara.GachaCnt  = Main.GachaCnt;
			
			GachaResultMain.GachaMode = (int)Main.Mode;
			GachaResultMain.GachaCnt  = Main.GachaCnt;
			// When no ss_SceneManager exists in the scene, loading falls back to Unity's
			// SceneManager.
			if (m_scene_mana) {
				m_scene_mana.LoadSceneNextAdd("GachaChara");
			} else {
				UnityEngine.SceneManagement.SceneManager.LoadScene("GachaChara");
			}
		}
	}
	
	public void OnClickCancel()
	{
		if(Touched == true){ return; }
		ss_uo.GetSound().PlaySe("SE_CANCEL");
		StartCoroutine(ClickClose());
	}
	
	public void OnClickClose()
	{
		if(Touched == true){ return; }
		ss_uo.GetSound().PlaySe("SE_CLOSE");
		StartCoroutine(ClickClose());
	}
	
	private IEnumerator ClickClose()
	{
		Touched = true;
		yield return new WaitForSeconds(0.2f);
		Main.MenuMain.OnHud();
	}
}
