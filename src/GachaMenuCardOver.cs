/*
 * Runs the card-over screen of the gacha menu as one mode of the GachaMenuMain on the same object.
 * Awake repositions the anchors once. OnHud switches Main into CardOver mode, closes the header
 * and footer and re-arms input. Ok and Close return to the menu through Main.MenuMain.OnHud, and
 * Shop loads the Shop scene, each after a 0.2 s delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(GachaMenuMain))] 
public class GachaMenuCardOver : MonoBehaviour 
{
	public GameObject ModeCardOverRoot;
	public Transform[] AnchorObj;
	
	private ss_SceneManager m_scene_mana;
	private GachaMenuMain Main;
	private bool Touched;
	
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
		UIRoot root_dsp = ModeCardOverRoot.GetComponent<UIRoot>();
		for(int i=0; i<AnchorObj.Length; i++)
		{
			Vector3 pos = AnchorObj[i].localPosition;
			pos.y = Common.CalcAnchorPos(root_dsp, pos.y);
			AnchorObj[i].localPosition = pos;
		}
	}
	
	/// <summary>
	/// Must run each time the screen is shown, because it is the only place Touched is reset to
	/// false.
	/// </summary>
	public void OnHud()
	{
		Main.SetUiRoot(GachaMenuMain.ModeT.CardOver);
		Main.SetObjs(GachaMenuMain.ModeT.CardOver);
		Main.SetBg(GachaMenuMain.ModeT.CardOver);
		
		MakeHud();
		
		Header.Instance.Close();
		Footer.Instance.Close();
		
		Touched = false;
	}
	
	private void MakeHud()
	{
	}
	
	public void SetActive(bool active)
	{
		ModeCardOverRoot.SetActive(active);
	}
	
	public void OnClickOk()
	{
		if(Touched == true){ return; }
		ss_uo.GetSound().PlaySe("SE_OK");
		StartCoroutine(ClickClose());
	}

	public void OnClickShop()
	{
		if(Touched == true){ return; }
		ss_uo.GetSound().PlaySe("SE_OK");
		StartCoroutine(ClickShop());
	}
	
	/// <summary>
	/// Touched is set before the first yield, so it takes effect inside the StartCoroutine call and
	/// blocks any second tap during the 0.2 s wait.
	/// </summary>
	private IEnumerator ClickShop()
	{
		Touched = true;
		yield return new WaitForSeconds(0.2f);
		if (m_scene_mana) {
			m_scene_mana.LoadSceneRoot("Shop");
		} else {	
			UnityEngine.SceneManagement.SceneManager.LoadScene("Shop");
		}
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
