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

	public CharacterCardData Chara { get { return m_chara; } }

	public void Setup( CharacterCardData chara, CharacterData.CharaTexType type )
	{
		throw new System.NotImplementedException( "CharacterWindow.Setup: showing the card" );
	}

	public void SetCharaCallback( System.Action func )
	{
		m_callback_chara = func;
	}

	public void SetBackCallback( System.Action func )
	{
		m_callback_back = func;
	}
}
