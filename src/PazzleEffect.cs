/*
 * Plays one-shot sprite effects on request and hides each one once it finishes. The Play overloads
 * fall back to a zero position and white colour. Only BURST moves and tints its sprite, BURST_ALL
 * just plays, and VALUE does nothing. PlayAnim either restarts an effect that is already active or
 * activates it and records it. LateUpdate then polls the recorded effects, and it deactivates and
 * drops every one that no longer reports playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class PazzleEffect : MonoBehaviour
{
	public enum EffectType
	{
		BURST,
		BURST_ALL,
		VALUE,
	}

	public ss_NguiSpriteAnimFixed AnimBurst;
	public ss_NguiSpriteAnimFixed AnimBurstAll;

	private List<ss_NguiSpriteAnimFixed> m_list_anim = new List<ss_NguiSpriteAnimFixed>();


	// Use this for initialization
	void Awake ()
	{
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	void FixedUpdate ()
	{
	}

	void LateUpdate ()
	{
		this.UpdateAnim();
	}

	public void Play(EffectType type)
	{
		this.Play(type, Vector3.zero);
	}

	public void Play(EffectType type, Vector3 pos)
	{
		this.Play(type, pos, Color.white);
	}

	public void Play(EffectType type, Vector3 pos, Color col)
	{
		switch (type) {
		case EffectType.BURST:
			this.AnimBurst.transform.localPosition = pos;
			UISprite sp = this.AnimBurst.GetComponent<UISprite>();
			sp.color = col;
			this.PlayAnim(this.AnimBurst);
			break;
		case EffectType.BURST_ALL:
			this.PlayAnim(this.AnimBurstAll);
			break;
		}
	}

	private void PlayAnim(ss_NguiSpriteAnimFixed anim)
	{
		// An active effect is restarted in place and is not added again. This path and the
		// activation path are the only ways an effect reaches the list.
		if (anim.gameObject.activeSelf) {
			anim.Play(true);
		} else {
			anim.gameObject.SetActive(true);
			this.m_list_anim.Add(anim);
		}
	}

	private void UpdateAnim()
	{
		int cnt = this.m_list_anim.Count;
		if (cnt > 0) {
			List<int> list_del = new List<int>();
			for (int i = 0; i < cnt; i++) {
				if (!this.m_list_anim[i].IsPlay()) {
					this.m_list_anim[i].gameObject.SetActive(false);
					list_del.Add(i);
				}
			}
			if (list_del.Count > 0) {
				// Removal runs from the highest index down. With indices [1,3], removing 1 first
				// would shift the old item 3 to index 2, and RemoveAt(3) would then drop the wrong
				// entry.
				list_del.Sort();
				list_del.Reverse();
				foreach (int id in list_del) {
					this.m_list_anim.RemoveAt(id);
				}
			}
		}
	}
}
