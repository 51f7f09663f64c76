/*
 * Eases a sprite's alpha linearly from its current value to 1 or 0 over a count of Update frames,
 * with Draw pushing colour and alpha after each change. Because a fade starts from the current
 * alpha, a FadeIn begun mid-fade continues from where the screen is, with no jump.
 */
using UnityEngine;

/// <summary>
/// Full-screen fade counted in frames: Fade covers the screen with a colour, FadeIn clears it.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class ss_SystemFade : MonoBehaviour
{
	private UISprite	m_sprite;
	private Color		m_color = Color.black;
	private float		m_alpha = 0.0f;
	private float		m_from;
	private float		m_to;
	private int			m_frame;
	private int			m_count;

	void Awake()
	{
		DontDestroyOnLoad(transform.root.gameObject);
		m_sprite = GetComponent<UISprite>();
		Draw();
	}

	void Update()
	{
		if (m_count < m_frame)
		{
			m_count++;
			// Fade(30) from 0: after 15 Updates alpha is 15/30 = 0.5.
			m_alpha = Mathf.Lerp(m_from, m_to, (float)m_count / m_frame);
			Draw();
		}
	}

	public void Fade(int frame)
	{
		Fade(Color.black, frame);
	}

	public void Fade(Color color, int frame)
	{
		m_color = color;
		StartFade(1.0f, frame);
	}

	public void FadeIn(int frame)
	{
		StartFade(0.0f, frame);
	}

	public bool IsBusy()
	{
		return m_count < m_frame;
	}

	private void StartFade(float to, int frame)
	{
		m_from = m_alpha;
		m_to = to;
		m_frame = frame;
		m_count = 0;
		// With 0 or fewer frames the alpha is set at once, and Update and IsBusy see no frames
		// left.
		if (frame <= 0)
		{
			m_alpha = to;
		}
		Draw();
	}

	private void Draw()
	{
		Color col = m_color;
		col.a = m_alpha;
		m_sprite.color = col;
		// At alpha 0 the sprite is disabled rather than drawn transparent.
		m_sprite.enabled = (m_alpha > 0.0f);
	}
}
