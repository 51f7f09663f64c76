/*
 * Plays game audio through three pools of AudioSource components, one each for BGM, sound effects
 * and rhythm sounds, each source wrapped in a SoundCtrl and added to this GameObject by Init. BGM
 * is addressed by channel and clip index. SE is addressed by clip index, and the pool picks an
 * idle slot or replaces the longest-playing one. Rhythm sounds take two calls: PrePlayRhythmSe
 * primes the next slot in rotation and returns its number, and PlayRhythmSe starts that slot.
 * Update calls every SoundCtrl's UpdateSub each frame, which runs fades and the rhythm priming and
 * delay measurement, and OnGUI can show the measured delay.
 */
using UnityEngine;
using System.Collections.Generic;

//----------------------------------------
// オーディオデータ
// 再生できる音声リソースと情報
//----------------------------------------
[System.Serializable]
public class AudioClipInfo
{
	public AudioClip	Clip;					// 音声リソース
	public string		Name	= string.Empty;	// 音声に割り当てる名前
	/// <summary>
	/// Multiplied with the fade level in SoundCtrl, so 1.0 plays the clip at the fade level
	/// unchanged.
	/// </summary>
	public float		Volume	= 1.0f;			// デフォルトの音量
}

//----------------------------------------
// サウンドコントロール
// 音声を１つずつ再生
//----------------------------------------
class SoundCtrl
{
	/// <summary>
	/// Every method that touches the AudioSource checks it first, so before Init those calls do
	/// nothing and IsPlaying, GetTime and GetLength return false or zero.
	/// </summary>
	private AudioSource	Audio;

	//----------------------------------------
	// AudioSource初期化
	//----------------------------------------
	public void Init( AudioSource audio )
	{
		Audio = audio;
	}

	private bool	FadeExec	= false;
	private float	FadeAdd		= 0.0f;
	/// <summary>
	/// Output volume is FadeVolume * Volume; FadeAdd is the change per second, negative while
	/// fading out.
	/// </summary>
	private float	FadeVolume	= 1.0f;

	private string	Name	= string.Empty;
	private float	Volume	= 1.0f;

	//----------------------------------------
	// リスタート
	//----------------------------------------
	public void ReStart()
	{
		Stop();
		// Clearing FadeExec keeps an unfinished fade from continuing on the next UpdateSub.
		FadeExec	= false;
	}

	//----------------------------------------
	// 音声設定
	//----------------------------------------
	public void SetAudio( AudioClipInfo data )
	{
		if( Audio )
		{
			// The clip's default volume is stored here and applied when Play or SetVolume next
			// sets Audio.volume.
			Name				= data.Name;
			Audio.clip			= data.Clip;
			Volume				= data.Volume;
		}
	}

	//----------------------------------------
	// Audio再生中？
	//----------------------------------------
	public bool IsPlaying()
	{
		if( Audio )
		{
			return Audio.isPlaying;
		}
		return false;
	}

	//----------------------------------------
	// 再生名取得
	//----------------------------------------
	public string GetName()
	{
		return Name;
	}

	//----------------------------------------
	// 再生時間取得
	//----------------------------------------
	public float GetTime()
	{
		if( Audio )
		{
			return Audio.time;
		}
		return 0.0f;
	}

	//----------------------------------------
	// 再生時間設定
	//----------------------------------------
	public void SetTime( float time )
	{
		if( Audio )
		{
			Audio.time	= time;
		}
	}

	//----------------------------------------
	// 再生サイズ取得
	//----------------------------------------
	public float GetLength()
	{
		if( Audio && Audio.clip )
		{
			return Audio.clip.length;
		}
		return 0.0f;
	}

	/// <summary>
	/// Rhythm playback has two steps. PrePlayRhythm starts the clip silently, and UpdateSub pauses
	/// it once it has advanced (RhythmPrePlayed). PlayRhythm then resumes it (RhythmPlayed) and
	/// notes the request time and position, so UpdateSub can record in RhythmPlayDelayTime how long
	/// the position took to pass that point (RhythmDelayed).
	/// </summary>
	private bool	RhythmUse			= false;
	private bool	RhythmPrePlayed		= false;
	private bool	RhythmPlayed		= false;
	private bool	RhythmDelayed		= false;
	private float	RhythmPlayReqTime	= 0.0f;
	private float	RhythmPlayDelayTime	= 0.0f;
	private float	RhythmPlayTime		= 0.0f;

	//----------------------------------------
	// Rhythm仮再生が終わっているか
	//----------------------------------------
	public bool IsRhythmPrePlay()
	{
		return RhythmPrePlayed;
	}

	//----------------------------------------
	// Rhythm再生遅延時間取得
	//----------------------------------------
	public float GetRhythmDelayTime()
	{
		// Returns zero until a delay has been recorded for the current rhythm playback.
		if( RhythmUse && RhythmDelayed )
		{
			return RhythmPlayDelayTime;
		}
		return 0.0f;
	}

	//----------------------------------------
	// サブアップデート
	//----------------------------------------
	public void UpdateSub()
	{
		if( Audio )
		{
			// フェード処理
			if( FadeExec )
			{
				// For example, FadeStop(2) from full volume gives FadeAdd = -0.5, so FadeVolume
				// falls to 0 after about 2 seconds; below 0 it is clamped, the fade ends and the
				// source stops.
				FadeVolume += ( FadeAdd * Time.deltaTime );
				if( FadeVolume < 0.0f )
				{
					FadeVolume	= 0.0f;
					FadeExec	= false;
					Audio.Stop();
				}
				Audio.volume = FadeVolume * Volume;
			}

			// リズム再生監視処理
			if( RhythmUse && Audio.isPlaying )
			{
				// 再生先頭までいったら、一時停止
				if( !RhythmPrePlayed && Audio.time > 0 )
				{
					// In the first frame the silent playback reports a position above 0, it is
					// paused, which marks the clip as primed for PlayRhythm.
					Audio.Pause();
					RhythmPrePlayed = true;
				}

				// 本当の再生
				if( RhythmPlayed )
				{
					// 再生のほうが指定時間より遅れたら、遅延した時間を記録する
					if( !RhythmDelayed && Audio.time > RhythmPlayTime )
					{
						// Real time from the PlayRhythm call to the first update whose position
						// passes the recorded one, recorded once per playback.
						RhythmPlayDelayTime	= Time.realtimeSinceStartup - RhythmPlayReqTime;
						RhythmDelayed		= true;
					}
				}
				// 待ち状態（この間は音声再生はしているが、ほぼ音が出ていない状態）
				else
				{
					// Until PlayRhythm runs, the position is set back to 0.01 s, also in the frame
					// that pauses, so the primed clip waits just past its start and PlayRhythm
					// records that position.
					Audio.time	= 0.01f;
				}
			}
		}
	}

	//----------------------------------------
	// 再生
	//----------------------------------------
	public void Play()
	{
		if( Audio && Audio.isPlaying == false )
		{
			// Plain playback clears any fade and turns rhythm monitoring off; it does nothing
			// while the source is already playing, so callers Stop first to restart.
			FadeExec			= false;
			FadeVolume			= 1.0f;
			Audio.volume		= FadeVolume * Volume;
			RhythmUse			= false;
			Audio.Play();
		}
	}

	//----------------------------------------
	// リズム再生（仮再生）
	//----------------------------------------
	public void PrePlayRhythm()
	{
		if( Audio && Audio.isPlaying == false )
		{
			FadeVolume			= 1.0f;
			// Volume is set to 0 after Play so the priming pass is silent, and all rhythm flags
			// are reset for a new cycle.
			RhythmUse			= true;
			RhythmPrePlayed		= false;
			RhythmPlayed		= false;
			RhythmDelayed		= false;
			Audio.Play();
			Audio.volume		= 0.0f;
		}
	}

	//----------------------------------------
	// リズム再生（本再生）
	//----------------------------------------
	public void PlayRhythm()
	{
		if( Audio && Audio.isPlaying == false )
		{
			// Acts only on a source that is not playing, as the priming pass leaves it; the
			// request time and current position are the baseline for the delay measured in
			// UpdateSub.
			RhythmPlayReqTime	= Time.realtimeSinceStartup;
			RhythmPlayTime		= Audio.time;
			RhythmPlayed		= true;
			Audio.Play();
			Audio.volume		= Volume * 1.0f;
		}
	}

	//----------------------------------------
	// ループ再生設定
	//----------------------------------------
	public void EnableLoop( bool enable )
	{
		if( Audio )
		{
			Audio.loop = enable;
		}
	}

	//----------------------------------------
	// 音量設定
	// ※再生中に設定できる
	//----------------------------------------
	public void SetVolume( float volume )
	{
		if( Audio )
		{
			// Multiplies the clip's default volume and becomes the fade level, so a fade
			// continues from this volume.
			FadeVolume = volume;
			Audio.volume = Volume * FadeVolume;
		}
	}

	//----------------------------------------
	// 一時停止設定
	//----------------------------------------
	public void Pause( bool enable )
	{
		if( Audio )
		{
			// Pausing acts only on a playing source, and resuming calls Play only when the source
			// is not playing.
			if( enable )
			{
				if( Audio.isPlaying )
				{
					Audio.Pause();
				}
			}
			else
			{
				if( Audio.isPlaying == false )
				{
					Audio.Play();
				}
			}
		}
	}

	//----------------------------------------
	// 停止
	//----------------------------------------
	public void Stop()
	{
		if( Audio )
		{
			Audio.Stop();
		}
	}

	//----------------------------------------
	// 指定タイムでフェードして停止
	//----------------------------------------
	public void FadeStop( float fade_time )
	{
		if( Audio )
		{
			// FadeAdd is chosen so FadeVolume reaches 0 in fade_time seconds from its current
			// level: from 0.5 over 1 s it is -0.5 per second.
			FadeAdd  = ( 0.0f - FadeVolume ) / fade_time;
			FadeExec = true;
		}
	}
}

//----------------------------------------
// リズム音源再生サウンドプレイリスト
//----------------------------------------
public class RhythmSound : MonoBehaviour
{
	/// <summary>
	/// Init fills each list with one SoundCtrl per AudioSource added to this GameObject, in the
	/// counts below.
	/// </summary>
	private List<SoundCtrl> BgmList		= new List<SoundCtrl>();	// BGM再生リスト
	private List<SoundCtrl> SeList		= new List<SoundCtrl>();	// SE再生リスト
	private List<SoundCtrl> RhythmList	= new List<SoundCtrl>();	// Rhythm再生リスト

	public int	BgmMultiPlayCnt		= 2;		// 同時BGM再生数
	public int	SeMultiPlayCnt		= 4;		// 同時SE再生数
	public int	RhythmMultiPlayCnt	= 4;		// 同時Rhythm再生数

	/// <summary>
	/// Shared by all BGM channels: the clip index last started by the two-argument PlayBgm.
	/// </summary>
	private int BgmNowId			= -1;		// 今なっているBGMのID (テスト入れ）
	/// <summary>
	/// Master volumes, used as the SoundCtrl volume factor when BGM or SE starts or when the master
	/// setters run.
	/// </summary>
	private float BgmVolume			= 1.0f;		// BGM音量
	private float SeVolume			= 1.0f;		// SE音量

	public AudioClipInfo[] ClipBgm;		// 再生するBGM
	public AudioClipInfo[] ClipSe;		// 再生するSE
	
	public bool DebugInfoDsp		= true;
	/// <summary>
	/// Slot and largest delay so far shown by OnGUI; the maximum only grows.
	/// </summary>
	private int RhythmDspIdx		= 0;
	private float RhythmDspMaxValue	= 0.0f;

	/// <summary>
	/// Next rhythm slot to prime, advanced round-robin by PrePlayRhythmSe.
	/// </summary>
	private int RhythmUseIdx		= 0;

	//----------------------------------------
	// 初期設定
	//----------------------------------------
	public void Init()
	{
		// BGM管理ルームを作る
		for (int i = 0; i < BgmMultiPlayCnt; i ++ )
		{
			SoundCtrl soundctrl = new SoundCtrl();
			soundctrl.Init( gameObject.AddComponent<AudioSource>() );
			// BGM sources loop by default; SE and rhythm sources do not.
			soundctrl.EnableLoop( true );
			BgmList.Add( soundctrl );
		}

		// SE管理ルームを作る
		for (int i = 0; i < SeMultiPlayCnt; i ++ )
		{
			SoundCtrl soundctrl = new SoundCtrl();
			soundctrl.Init( gameObject.AddComponent<AudioSource>() );
			soundctrl.EnableLoop( false );
			SeList.Add( soundctrl );
		}

		// Rhythm管理ルームを作る
		for (int i = 0; i < RhythmMultiPlayCnt; i ++ )
		{
			SoundCtrl soundctrl = new SoundCtrl();
			soundctrl.Init( gameObject.AddComponent<AudioSource>() );
			soundctrl.EnableLoop( false );
			RhythmList.Add( soundctrl );
		}
	}

	//----------------------------------------
	// リスタート
	//----------------------------------------
	public void ReStart()
	{
		// BGM管理ルームリスタート
		for (int i = 0; i < BgmList.Count; i ++ )
		{
			BgmList[i].ReStart();
		}

		// SE管理ルームリスタート
		for (int i = 0; i < SeList.Count; i ++ )
		{
			SeList[i].ReStart();
		}

		// Rhythm管理ルームリスタート
		for (int i = 0; i < RhythmList.Count; i ++ )
		{
			RhythmList[i].ReStart();
		}
	}

	//----------------------------------------
	// Update
	//----------------------------------------
	void Update()
	{
		// BGM管理ルーム
		for (int i = 0; i < BgmList.Count; i ++)
		{
			BgmList[i].UpdateSub();
		}
		// SE管理ルーム
		for (int i = 0; i < SeList.Count; i ++)
		{
			SeList[i].UpdateSub();
		}
		// Rhythm管理ルーム
		for (int i = 0; i < RhythmList.Count; i ++)
		{
			RhythmList[i].UpdateSub();
		}
	}

	//----------------------------------------
	// BGMマスター音量設定
	//----------------------------------------
	public void SetMasterVolumeBgm( float volume )
	{
		BgmVolume = volume;
		// Only playing BGM sources get the new volume, which also replaces any per-call volume
		// from the four-argument PlayBgm; idle ones take it when next started.
		foreach( var soundctrl in BgmList )
		{
			if( soundctrl.IsPlaying() )
			{
				soundctrl.SetVolume( BgmVolume );
			}
		}
	}

	//----------------------------------------
	// BGM再生
	//----------------------------------------
	public void PlayBgm( int channel, int bgm_idx )
	{
		// IndexはOK？
		if( channel < BgmMultiPlayCnt && bgm_idx < ClipBgm.Length )
		{
			// まだ鳴っていないか、違う音楽なら止めて再生する
			if( BgmList[ channel ].IsPlaying() == false || BgmNowId != bgm_idx )
			{
				// Restarts when the channel is idle or asked for a clip index other than BgmNowId;
				// asking again for the playing clip keeps it going.
				BgmList[ channel ].Stop();
				BgmList[ channel ].SetAudio( ClipBgm[ bgm_idx ] );
				BgmList[ channel ].Play();
				// Volume is set after Play, which resets the fade level to 1, so the master volume
				// takes the fade level's place.
				BgmList[ channel ].SetVolume( BgmVolume );
				BgmNowId = bgm_idx;
			}
		}
		else
		{
			print( "PlayBgm(ch=" + channel + ", idx=" + bgm_idx +") no play!" );
		}
	}

	//----------------------------------------
	// BGM再生（引数指定）
	//----------------------------------------
	public void PlayBgm( int channel, int bgm_idx, float volume, bool loop )
	{
		// IndexはOK？
		if( channel < BgmMultiPlayCnt && bgm_idx < ClipBgm.Length )
		{
			// まだ鳴っていないなら再生する
			if( BgmList[ channel ].IsPlaying() == false )
			{
				// This overload starts only an idle channel, scales its volume by the BGM master
				// volume and leaves BgmNowId unchanged.
				BgmList[ channel ].SetAudio( ClipBgm[ bgm_idx ] );
				BgmList[ channel ].Play();
				BgmList[ channel ].SetVolume( volume * BgmVolume );
				BgmList[ channel ].EnableLoop( loop );
			}
		}
		else
		{
			print( "PlayBgm(ch=" + channel + ", idx=" + bgm_idx +") no play!" );
		}
	}

	//----------------------------------------
	// BGM ループ再生設定
	//----------------------------------------
	public void EnableLoopBgm( int channel, bool enable )
	{
		if( channel < BgmList.Count )
		{
			BgmList[ channel ].EnableLoop( enable );
		}
	}

	//----------------------------------------
	// BGM音量設定（再生中も可能）
	//----------------------------------------
	public void SetVolumeBgm( int channel, float volume )
	{
		if( channel < BgmList.Count )
		{
			BgmList[ channel ].SetVolume( volume * BgmVolume );
		}
	}

	//----------------------------------------
	// BGM一時停止設定
	//----------------------------------------
	public void EnablePauseBgm( int channel, bool enable )
	{
		if( channel < BgmList.Count )
		{
			BgmList[ channel ].Pause( enable );
		}
	}

	//----------------------------------------
	// BGM停止
	//----------------------------------------
	public void StopBgm( int channel )
	{
		if( channel < BgmList.Count )
		{
			BgmList[ channel ].Stop();
		}
	}

	//----------------------------------------
	// BGM全部停止
	//----------------------------------------
	public void StopBgmAll()
	{
		for( int i=0; i<BgmList.Count; i++ )
		{
			BgmList[ i ].Stop();
		}
	}

	//----------------------------------------
	// BGM停止（フェードアウト指定）
	//----------------------------------------
	public void StopBgm( int channel, float fade_time )
	{
		if( channel < BgmList.Count )
		{
			// Fades out from the channel's current fade level over fade_time seconds, then
			// UpdateSub stops it.
			BgmList[ channel ].FadeStop( fade_time );
		}
	}

	//----------------------------------------
	// BGMは再生中か
	//----------------------------------------
	public bool IsPlayBgm( int channel )
	{
		if( channel < BgmList.Count )
		{
			return BgmList[ channel ].IsPlaying();
		}
		return false;
	}
	
	//----------------------------------------
	// BGM再生時間取得
	//----------------------------------------
	public float GetPlayTimeBgm( int channel )
	{
		if( channel < BgmList.Count )
		{
			return BgmList[ channel ].GetTime();
		}
		return 0.0f;
	}

	//----------------------------------------
	// BGM再生時間設定
	//----------------------------------------
	public void SetBgmTime( int channel, float time  )
	{
		if( channel < BgmList.Count )
		{
			BgmList[ channel ].SetTime( time );
		}
	}

	//----------------------------------------
	// BGM再生長さ取得
	//----------------------------------------
	public float GetLengthBgm( int channel )
	{
		if( channel < BgmList.Count )
		{
			return BgmList[ channel ].GetLength();
		}
		return 0.0f;
	}

	//----------------------------------------
	// SEマスター音量設定
	//----------------------------------------
	public void SetMasterVolumeSe( float volume )
	{
		SeVolume = volume;
		// As with BGM, only playing SE sources take the new master volume.
		foreach( var soundctrl in SeList )
		{
			if( soundctrl.IsPlaying() )
			{
				soundctrl.SetVolume( SeVolume );
			}
		}
	}

	//----------------------------------------
	// SE再生
	//----------------------------------------
	public void PlaySe( int se_idx )
	{
		// IndexはOK？
		if( se_idx < ClipSe.Length )
		{
			int find = 0;						// 新規設定が取れなかったときの要素
			float find_time = 0.0f;				// 新規設定が取れなかったときのもっとも長く再生しているSE
			for( int i=0; i<SeList.Count; i ++ )
			{
				// 再生されていない場合は、ここで再生
				if( SeList[ i ].IsPlaying() == false )
				{
					// The first idle slot in list order takes the SE.
					SeList[ i ].SetAudio( ClipSe[ se_idx ] );
					SeList[ i ].Play();
					SeList[ i ].SetVolume( SeVolume );
					return;
				}
				// もっとも長く再生しているSEの情報取得
				if( SeList[ i ].GetTime() > find_time )
				{
					// Example with four busy slots at positions 0.3, 1.2, 0.8 and 0.5 s: find ends
					// as 1, and that SE is stopped to play the new one.
					find = i;
					find_time = SeList[ i ].GetTime();
				}
			}
			// もし、ここに到達した場合、もっとも長く再生しているSEを止めて
			// 今回の再生を行う
			SeList[ find ].Stop();
			SeList[ find ].SetAudio( ClipSe[ se_idx ] );
			SeList[ find ].Play();
			SeList[ find ].SetVolume( SeVolume );
		}
		else
		{
			print( "PlaySe(" + se_idx +") no play!" );
		}
	}

	//----------------------------------------
	// SE全停止
	//----------------------------------------
	public void StopSeAll()
	{
		for( int i=0; i<SeList.Count; i ++ )
		{
			SeList[ i ].Stop();
		}
	}

	//----------------------------------------
	// リズム再生（初期化）
	//----------------------------------------
	public void InitPlayRhythmSe()
	{
		// 準備として、とりあえず小さな音を鳴らして、再生できる状態にする
		for( int i = 0; i < RhythmMultiPlayCnt; i ++ )
		{
			// Each rhythm slot plays one of the first four SE clips, slot i using clip i % 4, at
			// volume 0.001.
			RhythmList[ i ].Stop();
			RhythmList[ i ].SetAudio( ClipSe[ i % 4 ] );
			RhythmList[ i ].Play();
			RhythmList[ i ].SetVolume( 0.001f );
		}
	}

	//----------------------------------------
	// リズム再生（予約）
	//----------------------------------------
	public int PrePlayRhythmSe( int se_idx )
	{
		// IndexはOK？
		if( se_idx < ClipSe.Length )
		{
			// Slots are used in turn: with four slots, successive calls return 0, 1, 2, 3, 0, and
			// a slot still sounding is stopped and primed again. The returned number is what
			// PlayRhythmSe expects, and -1 means the clip index was out of range.
			int find = RhythmUseIdx;
			// 順番に仮再生する
			RhythmList[ find ].Stop();
			RhythmList[ find ].SetAudio( ClipSe[ se_idx ] );
			RhythmList[ find ].PrePlayRhythm();
			
			RhythmUseIdx = ( RhythmUseIdx + 1 ) % RhythmList.Count;
			return find;
		}
		else
		{
			print( "PlayRhythmSe(" + se_idx +") no play!" );
		}
		return -1;
	}

	//----------------------------------------
	// リズム再生（再生）
	//----------------------------------------
	public void PlayRhythmSe( int slot_idx )
	{
		// slot_idx is the slot returned by PrePlayRhythmSe. A slot whose priming has not yet
		// paused is skipped without a message.
		if( slot_idx >= 0 && slot_idx < RhythmList.Count )
		{
			if( RhythmList[ slot_idx ].IsRhythmPrePlay() )
			{
				RhythmList[ slot_idx ].PlayRhythm();
				RhythmDspIdx = slot_idx;
			}
		}
		else
		{
			print( "PlayRhythmSe() idx=" + slot_idx + " Err!" );
		}
	}

	//----------------------------------------
	// GUI処理
	//----------------------------------------
	void OnGUI()
	{
		// デバッグ情報出力
		if( DebugInfoDsp && RhythmList.Count > 0 )
		{
			// Shows, in the bottom-right half of the screen, the delay recorded for the slot last
			// started by PlayRhythmSe and the largest delay seen, each to five decimals.
			GUIStyle label = new GUIStyle( "Box" );
			label.fontSize = Common.GetScreenFontSize( 27 );
			label.alignment = TextAnchor.MiddleCenter;
			float delay_time = RhythmList[ RhythmDspIdx ].GetRhythmDelayTime();
			if( delay_time > RhythmDspMaxValue )
			{
				RhythmDspMaxValue = delay_time;
			}
			string str = RhythmDspIdx + ": " + delay_time.ToString( "f5" ) + " Max=" + RhythmDspMaxValue.ToString( "f5" );

			Rect rect = new Rect( 
				Screen.width * 0.5f, 
				Screen.height * 0.95f, 
				Screen.width * 0.5f, 
				Screen.height * 0.05f
				);
			GUI.Label( rect, str, label );
		}
	}
}
