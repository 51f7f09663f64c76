/*
 * Shows a sprite animation wherever the player taps. While the active flag is set, which Start
 * turns on, Update detects a press through the shared pad when one exists, or else through a new
 * first touch. PlayAnim then moves the sprite to that point and starts the animation, and
 * LateUpdate hides the sprite once the animation stops.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
[RequireComponent(typeof(ss_NguiSpriteAnimFixed))]
public class ss_NguiTapEffect : MonoBehaviour
{
	private UISprite			m_sprite;
	private ss_NguiSpriteAnimFixed	m_anim;
	private bool				m_active;
	
	private ss_SystemPad		m_pad;

	// スクリプト初期化
	void Awake ()
	{
		// Keeps the parent object across scene loads, so the effect stays in place between scenes.
		DontDestroyOnLoad( transform.parent );

		m_sprite	= GetComponent< UISprite >();
		m_anim		= GetComponent< ss_NguiSpriteAnimFixed >();

		// パッドオブジェクトの作成
		m_pad = ss_uo.GetPad();

	}
	
	void Start ()
	{
		m_sprite.enabled = false;

		// 常に表示
		SetActive( true );
	}
	
	/// 毎フレーム処理
	void Update ()
	{
		if( m_active == false )
		{
			return;
		}

		// パッドを使用して判別する
		if( m_pad != null )
		{
			if( m_pad.CheckTrigger( ss_PadButtonEx.Decide ) )
			{
				PlayAnim( Input.mousePosition );
			}
		}
		// 直接入力の場合
		else
		{
			if( Input.touchCount > 0 )
			{
				Touch touch = Input.GetTouch( 0 );
			
				if( touch.phase == TouchPhase.Began )
				{
					PlayAnim( touch.position );
				}
			}
		}
	}
	
	/// 物理演算更新時
	void FixedUpdate ()
	{

	}
	
	/// すべてのUpdate()終了時に実行
	void LateUpdate ()
	{
		if( m_sprite.enabled == true && m_anim.IsPlay() == false )
		{
			m_sprite.enabled = false;
		}
	}

	/// アニメーション再生
	void PlayAnim( Vector2 touch )
	{
		// ワールド座標に直す
		UICamera uiCamera = FindObjectOfType( typeof( UICamera ) ) as UICamera;
		Vector2 pos = ( Vector2 )uiCamera.GetComponent< Camera >().ScreenToWorldPoint( touch );
		// The point is made relative to the parent because the sprite is placed through
		// localPosition.
		pos = ( Vector2 )this.transform.parent.InverseTransformPoint( pos );

		// 座標更新してアニメーション再生
		this.transform.localPosition	= pos;
		m_sprite.enabled				= true;
		m_anim.Play();
	}

	/// 表示切り替え
	public void SetActive( bool active ){	m_active = active;	}
	public bool IsActive(){		return m_active;	}

}
