/*
 * Builds the sound system's voice clip list. Awake keeps the clips already on it as a base, and
 * Load resets to that base, adds voices for each deck member of a team, then adds voices for any
 * extra character ids.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SsAdvantage;

// サウンド自動読み込み・クラス
public class ss_SoundLoader : MonoBehaviour
{
	public ss_SoundAssetData[] VoiceTeamArray;
	public ss_SoundAssetData[] VoicePieceArray;
	
	ss_SystemSound m_sound;
	AudioClipData[] m_voice_base;
	
	// ないときの代替セリフに使用
	public int VoiceCharaDef = 99;

	//--------------------------------------------
	void Awake()
	{ 
		m_sound = GetComponent<ss_SystemSound>();
		m_voice_base = m_sound.ClipVoice;
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void FixedUpdate()
	{
	}

	// LateUpdate is called once per frame
	void LateUpdate()
	{
	}

	//--------------------------------------------
	public void Load(int team_num = -1, int[] chara_array = null)
	{
		m_sound.ClipVoice = m_voice_base;

		List<int> idarray = new List<int>();

		CharacterData data = CharacterData.Instance;
		// A negative team_num uses the current TeamNum, and an unknown team falls back to
		// data.Team.
		int tnum = team_num >= 0 ? team_num : data.TeamNum;
		CharacterTeamData ctd = data.GetTeam(tnum);
		if(ctd == null) ctd = data.Team;
		
		for (int i = 0; i < ctd.Deck.Count; ++i)
		{
			idarray.Add(ctd.Deck[i].CharaId);
		}

		LoadVoice(idarray.ToArray(), true);
		
		if (chara_array != null) {
			LoadVoice(chara_array, false);
		}
	}

	public void LoadVoice(int[] chara_array, bool is_team)
	{
		List<AudioClipData> aary = new List<AudioClipData>(m_sound.ClipVoice);

		ss_SoundAssetData[] ary = is_team ? VoiceTeamArray : VoicePieceArray;

		for (int i = 0; i < chara_array.Length; ++i)
		{
			int cid = chara_array[i];

			for (int j = 0; j < ary.Length; ++j)
			{
				ss_SoundAssetData vdata = ary[j];

				AudioClipData acd = new AudioClipData();
				acd.clip = CommonResourceLoad.LoadVoiceChara(cid, vdata.Id);

				// スキル被りのときは共通ボイスで何も言わないことに
				if (acd.clip == null && is_team && !vdata.Name.Contains("SKILL_PLAY")) {
					acd.clip = CommonResourceLoad.LoadVoiceChara(VoiceCharaDef, vdata.Id);
				}

				if (acd.clip != null)
				{
					// Team clips are suffixed with the deck slot and other clips with the
					// character id, so an entry for slot 2 ends in "_2" while one for character 15
					// ends in "_15".
					if (is_team) {
						acd.name = vdata.Name + "_" + i;
					}
					else {
						acd.name = vdata.Name + "_" + cid;
					}

					aary.Add(acd);
				}
			}
		}

		// The list only ever grows from the current clips, so the array is replaced only when
		// clips were added.
		if (aary.Count != m_sound.ClipVoice.Length) {
			m_sound.ClipVoice = aary.ToArray();
		}
	}

}
