/*
 * Plays an intro animation and, when its AnimEvent fires, fades the screen to white. LateUpdate
 * then waits for that fade to end, runs the callback given to Play and fades back in. Start stops
 * the animator when a SceneGame exists, so nothing plays before Play.
 */
using UnityEngine;
using System;

public class SceneGameBonusIn : MonoBehaviour
{
	public AnimEvent AnimIn;

	Animator m_anim;
	SceneGame m_game;
	Action m_event_func;
	bool m_fade_check;

	void Awake()
	{
		m_anim = AnimIn.GetComponent<Animator>();
		m_game = GameObject.FindObjectOfType<SceneGame>();
	}

	void Start()
	{
		if (m_game != null)
		{
			m_anim.Stop();
		}
	}

	void Update()
	{
	}
	
	void FixedUpdate()
	{
	}
	
	void LateUpdate()
	{
		if (m_fade_check)
		{
			if (!ss_uo.IsFade())
			{
				m_event_func();

				ss_uo.FadeIn();

				m_fade_check = false;
			}
		}
	}

	public void Play(Action event_func)
	{
		AnimIn.SetFunc(FadeOut);
		m_event_func = event_func;
		m_anim.Play(0);
	}

	void FadeOut()
	{
		ss_uo.GetFade().Fade(Color.white, 30);
		m_fade_check = true;
	}
}
