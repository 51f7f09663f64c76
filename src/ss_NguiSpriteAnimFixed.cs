using UnityEngine;

/// <summary>
/// Steps the sprite through NamePrefix + 0 .. FrameNum-1, FrameWait frames each; plays when enabled.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class ss_NguiSpriteAnimFixed : MonoBehaviour
{
	public string		NamePrefix = string.Empty;
	public int			FrameNum = 8;
	public int			FrameWait = 2;
	public bool			Loop = false;

	private UISprite	m_sprite;
	private bool		m_play = false;
	private int			m_frame;
	private int			m_count;

	void Awake()
	{
		m_sprite = GetComponent<UISprite>();
	}

	void OnEnable()
	{
		Play();
	}

	void Update()
	{
		if (!m_play || ++m_count < FrameWait)
		{
			return;
		}
		m_count = 0;
		if (++m_frame >= FrameNum)
		{
			if (!Loop)
			{
				m_play = false;
				return;
			}
			m_frame = 0;
		}
		m_sprite.spriteName = NamePrefix + m_frame;
	}

	/// <summary>restart: from the first frame even while playing.</summary>
	public void Play(bool restart = true)
	{
		if (restart || !m_play)
		{
			m_frame = 0;
			m_count = 0;
		}
		m_play = true;
		m_sprite.spriteName = NamePrefix + m_frame;
	}

	public bool IsPlay()
	{
		return m_play;
	}
}
