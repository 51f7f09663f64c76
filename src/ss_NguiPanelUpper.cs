/*
 * Exposes a 40-unit status bar height as an inspector field and as a static value for scripts; its
 * lifecycle methods are empty.
 */
using UnityEngine;

public class ss_NguiPanelUpper : MonoBehaviour
{
	public float StatusBarSizeY = 40.0f;

	/// スクリプトにて使用するための定数の定義
	public static float CommonStatusBarSizeY = 40.0f;

	/// スクリプト初期化
	void Awake () {

	}
	
	void Start () {
	
	}
	
	/// 毎フレーム処理
	void Update () {
	
	}
	
	/// 物理演算更新時
	void FixedUpdate () {
	
	}
	
	/// すべてのUpdate()終了時に実行
	void LateUpdate () {
	
	}
			
}
