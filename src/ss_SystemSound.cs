/*
 * Plays audio clips looked up by name in three inspector-set lists, each on its own AudioSource
 * added to this object in Awake: BGM loops, SEs play as overlapping one-shots, and a voice
 * replaces whatever voice was playing. Instance finds the component in the scene on first use and
 * caches it, while DestroyInstance removes its object and clears the cache.
 */
using UnityEngine;

/// <summary>
/// Plays clips by name on three channels of its own: BGM (looped), SE and voice.
/// </summary>
public class ss_SystemSound : MonoBehaviour
{
	public AudioClipData[]	ClipBgm = new AudioClipData[0];
	public AudioClipData[]	ClipSe = new AudioClipData[0];
	public AudioClipData[]	ClipVoice = new AudioClipData[0];

	private static ss_SystemSound s_inst = null;

	private AudioSource		m_bgm;
	private AudioSource		m_se;
	private AudioSource		m_voice;
	private float			m_volume_bgm = 1.0f;
	private float			m_volume_se = 1.0f;

	public static ss_SystemSound Instance
	{
		get
		{
			if (s_inst == null)
			{
				// The search runs only while nothing is cached; if no instance exists it returns
				// null, and the next call searches again.
				s_inst = FindObjectOfType<ss_SystemSound>();
			}
			return s_inst;
		}
	}

	public static void DestroyInstance()
	{
		if (s_inst != null)
		{
			Destroy(s_inst.gameObject);
		}
		s_inst = null;
	}

	//----------------------------------------
	// 生成
	//----------------------------------------
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		m_bgm = gameObject.AddComponent<AudioSource>();
		m_bgm.loop = true;
		m_se = gameObject.AddComponent<AudioSource>();
		m_voice = gameObject.AddComponent<AudioSource>();
	}

	//----------------------------------------
	// BGM（restart が false なら同じ曲の再生中はそのまま）
	//----------------------------------------
	public void PlayBgm(string name, bool restart = true)
	{
		AudioClip clip = FindClip(ClipBgm, name);
		// An unknown name returns before the channel is touched, so the current BGM keeps playing.
		if (clip == null || (!restart && m_bgm.isPlaying && m_bgm.clip == clip))
		{
			return;
		}
		m_bgm.clip = clip;
		m_bgm.volume = m_volume_bgm;
		m_bgm.Play();
	}

	public void StopBgm()
	{
		m_bgm.Stop();
	}

	//----------------------------------------
	// SE
	//----------------------------------------
	public void PlaySe(string name)
	{
		AudioClip clip = FindClip(ClipSe, name);
		if (clip != null)
		{
			// PlayOneShot lets several SEs overlap on the one source instead of cutting each other
			// off.
			m_se.PlayOneShot(clip);
		}
	}

	public void StopSe()
	{
		m_se.Stop();
	}

	//----------------------------------------
	// ボイス（一度に一つ、null は該当なし）
	//----------------------------------------
	public AudioSource PlayVoice(string name)
	{
		AudioClip clip = FindClip(ClipVoice, name);
		if (clip == null)
		{
			return null;
		}
		m_voice.clip = clip;
		m_voice.Play();
		return m_voice;
	}

	//----------------------------------------
	// 音量（SE はボイスにも掛かり、ボイスだけは SetVolumeVoice で）
	//----------------------------------------
	public void SetVolumeBgm(float volume)
	{
		m_volume_bgm = volume;
		m_bgm.volume = volume;
	}

	public void SetVolumeSe(float volume)
	{
		m_volume_se = volume;
		m_se.volume = volume;
		m_voice.volume = volume;
	}

	public void SetVolumeVoice(float volume)
	{
		// Only the voice source changes, so a later SetVolumeSe overwrites this level, and
		// GetMasterVolumeSe still reports the SE value.
		m_voice.volume = volume;
	}

	public float GetMasterVolumeBgm()
	{
		return m_volume_bgm;
	}

	public float GetMasterVolumeSe()
	{
		return m_volume_se;
	}

	/// <summary>
	/// The first entry with a matching name wins, so with duplicate names only the earliest clip
	/// plays; null entries are skipped, and no match gives null.
	/// </summary>
	private static AudioClip FindClip(AudioClipData[] list, string name)
	{
		foreach (AudioClipData data in list)
		{
			if (data != null && data.name == name)
			{
				return data.clip;
			}
		}
		return null;
	}
}

[System.Serializable]
public class AudioClipData
{
	public string		name;
	public AudioClip	clip;
}
