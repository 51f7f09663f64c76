/*
 * Shows the zoom buttons on any screen press, keeps them opaque for DspTime seconds, then fades
 * their sprites out over FadeTime seconds and deactivates them. Update runs a small state machine:
 * Exec gates touch checks and timers, IsDsp times the visible phase and IsFade the fade phase.
 * Init must run first so Sprites holds each button's sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeZoomButton : MonoBehaviour {

	/// <summary>
	/// ズーム対象のRootObj
	/// </summary>
	public GameObject ZoomObj;

	/// <summary>
	/// ズームボタンオブジェクト
	/// </summary>
	public GameObject[] Objs;

	/// <summary>
	/// While false, touches are ignored and no timer advances; StopDsp clears it, while StartDsp
	/// and StartFade set it.
	/// </summary>
	private bool Exec;

	private bool IsDsp;
	private float DspTimer;

	private bool IsFade;
	private float FadeTimer;

	/// <summary>
	/// 全部表示から消えまでの時間
	/// </summary>
	public float DspTime = 2.0f;

	/// <summary>
	/// 消えるまでの時間
	/// </summary>
	public float FadeTime = 0.5f;

	/// <summary>
	/// フェード対象のスプライト
	/// </summary>
	private List<UISprite> Sprites = new List<UISprite>();

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		for (int cnt = 0; cnt < this.Objs.Length; ++cnt )
		{
			// Only child 0 of each button is faded, so each button's sprite must be its first
			// child.
			this.Sprites.Add(this.Objs[cnt].transform.GetChild(0).GetComponent<UISprite>());
		}
	}

	void Update()
	{
		// 画面のタッチイベント取得
		this.ChkScreenTouch();

		if (this.Exec == true) {
			if (this.IsDsp == true) {
				this.DspTimer += Time.deltaTime;
				if (this.DspTimer > this.DspTime) {
					this.StartFade();
				}
			}
			else if (this.IsFade == true) {
				this.FadeTimer += Time.deltaTime;
				if (this.FadeTimer > this.FadeTime) {
					this.IsFade = false;
					this.OffAllObj();
				}
				//----
				float		per = Mathf.Clamp( this.FadeTimer / this.FadeTime, 0.0f, 1.0f );
				foreach( UISprite sprite in this.Sprites ) {
					sprite.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f - per );
				}
			}
		}
	}

	private void ChkScreenTouch() {
		if (this.Exec == true) {
			// GetMouseButton is true on every held frame, so holding a press keeps resetting
			// DspTimer and the fade never starts.
			if (Input.GetMouseButtonDown(0) == true || Input.GetMouseButton(0) == true) {
				this.StartDsp();
			}
		}
	}

	public void StartDsp() {
		this.Exec = true;
		this.IsDsp = true;
		this.DspTimer = 0.0f;
		this.IsFade = false;
		this.OnAllObj();
	}

	public void StopDsp() {
		this.Exec = false;
		// Leaves the buttons opaque but frozen, since Exec false stops timers and touch detection.
		this.OnAllObj();
	}

	public void StartFade() {
		this.Exec = true;
		this.IsDsp = false;
		this.IsFade = true;
		this.FadeTimer = 0.0f;
	}

	private void OnAllObj() {
		foreach( UISprite sprite in this.Sprites ) {
			sprite.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		}
		foreach( GameObject obj in this.Objs ) {
			obj.SetActive( true );
		}
	}

	private void OffAllObj() {
		foreach( GameObject obj in this.Objs ) {
			obj.SetActive( false );
		}
	}

	/// <summary>
	/// ボタンのON/OFFを設定
	/// </summary>
	public void SetButtonEnable(bool enable) {
		BoxCollider[]			colls = this.ZoomObj.GetComponentsInChildren<BoxCollider>();
		foreach( BoxCollider coll in colls ) {
			coll.enabled = enable;
		}
	}
}
