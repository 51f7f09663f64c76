using UnityEngine;

/// <summary>
/// The window showing one card: its picture, level and marks. Tapping the picture and the back
/// button call the callbacks set here.
/// </summary>
public class CharacterWindow : MonoBehaviour
{
	public UITexture TexChara;
	public UILabel LabelLevel;
	public GameObject ObjStatusWindow;
	public UISprite SpriteBefore;
	public UISprite SpriteAfter;
	public UISprite SpriteBeforeEvo;
	public UISprite SpriteAfterEvo;

	CharacterCardData m_chara;
	System.Action m_callback_chara;
	System.Action m_callback_back;
	Vector3 m_window_pos;

	public CharacterCardData Chara { get { return m_chara; } }

	//----------------------------------------
	// 初期化
	//----------------------------------------
	void Awake()
	{
		// CharacterStatus pushes the window aside while only the character is shown; Setup puts
		// it back here.
		m_window_pos = ObjStatusWindow.transform.localPosition;
	}

	//----------------------------------------
	// セットアップ (Id 0 is an empty slot)
	//----------------------------------------
	public void Setup( CharacterCardData chara, CharacterData.CharaTexType type )
	{
		m_chara = chara;
		ObjStatusWindow.transform.localPosition = m_window_pos;

		CharacterData chara_data = CharacterData.Instance;
		chara_data.UnloadTexture( TexChara.mainTexture );
		TexChara.enabled = true;
		if( chara.Id == 0 )
		{
			TexChara.mainTexture = chara_data.CharaTexPadding;
			LabelLevel.text = string.Empty;
			return;
		}
		// Icons come at once; the larger pictures load in the background into the texture.
		if( type == CharacterData.CharaTexType.ICON || type == CharacterData.CharaTexType.CARD_S )
		{
			TexChara.mainTexture = chara_data.GetCharaTexture( chara, type );
		}
		else
		{
			TexChara.mainTexture = chara_data.IconTexLoading;
			chara_data.LoadCharaTexture( chara, TexChara, type );
		}
		LabelLevel.text = chara.Level.ToString();
	}

	public void SetCharaCallback( System.Action func )
	{
		m_callback_chara = func;
	}

	public void SetBackCallback( System.Action func )
	{
		m_callback_back = func;
	}

	//----------------------------------------
	// キャラ画像押下
	//----------------------------------------
	public void PushChara()
	{
		if( m_callback_chara != null )
		{
			m_callback_chara();
		}
	}

	//----------------------------------------
	// 戻るボタン押下
	//----------------------------------------
	public void PushBack()
	{
		if( m_callback_back != null )
		{
			m_callback_back();
		}
	}
}
