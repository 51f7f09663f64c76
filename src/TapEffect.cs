/*
 * Shows a sprite animation wherever the screen is tapped. Update reads a press from the system pad
 * when there is one, otherwise the start of the first touch. PlayAnim moves the sprite there and
 * starts the animation, and LateUpdate hides the sprite once the animation stops.
 */
using UnityEngine;

public class TapEffect : MonoBehaviour
{
	UISprite m_sprite;
	ss_NguiSpriteAnimFixed	m_anim;
	bool m_active;

	void Awake()
	{
		// Hierarchyから一個上(Sys2DRoot)を永続させておく
		DontDestroyOnLoad(this.transform.parent);

		m_sprite = GetComponent<UISprite>();
		m_anim = GetComponent<ss_NguiSpriteAnimFixed>();

		m_pad = ss_uo.GetPad();
	}

	void Start()
	{
		m_sprite.enabled = false;	//見えちゃダメ

		SetActive(true);
	}

	void Update()
	{
		if(!m_active)
		{
			return;
		}

		//  Unity Editor & Windows では左ボタン(マウス)で判定
		if(m_pad != null)
		{
			// With a pad, the tap position is taken from the mouse.
			if(m_pad.CheckTrigger(ss_PadButtonEx.Decide))
			{
				PlayAnim(Input.mousePosition);
			}
		}
		else
		{
			if(Input.touchCount > 0)
			{
				Touch t = Input.GetTouch(0);
				if(t.phase == TouchPhase.Began)
				{
					PlayAnim(t.position);
				}
			}
		}
	}

	void FixedUpdate()
	{
	}

	void LateUpdate()
	{
		//  アニメが終了していたら非表示にする
		if(m_sprite.enabled)
		{
			// The sprite stays enabled only while the animation plays, so it is invisible between
			// taps.
			if(!m_anim.IsPlay())
			{
				m_sprite.enabled = false;
			}
		}
	}

	void PlayAnim(Vector2 touch)
	{
		//  スクリーン座標からワールド座標に変換
		UICamera ui_cam = FindObjectOfType(typeof(UICamera)) as UICamera;
		// Converted through the UI camera into world space, then into the parent's local space,
		// because the sprite is placed by localPosition under that parent.
		Vector2 obj_pos = ui_cam.GetComponent<Camera>().ScreenToWorldPoint(touch);

		//  Sys2DRoot基準の座標に変換
		obj_pos = this.transform.parent.InverseTransformPoint(obj_pos);

		//  配置
		this.transform.localPosition = obj_pos;

		//  アニメ開始
		m_sprite.enabled = true;
		m_anim.Play();
	}

	public void SetActive(bool active)
	{
		m_active = active;
	}

	public bool IsActive()
	{
		return m_active;
	}

	ss_SystemPad m_pad;
}
