/*
 * Shows the current time from DateTimeNist.Now in a label. In FixedUpdate it adds up the frame
 * counts reported by the shared fps manager and refreshes the label once every UpdateFrame frames.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class ss_NguiTime : MonoBehaviour
{
	public float						UpdateFrame = 30.0f;
	
	private UILabel						m_label;
	private float						m_frame;

	private ss_ManageFps				m_fps;

	/// スクリプト初期化
	void Awake ()
	{
		m_label = GetComponent< UILabel >();

		m_fps = ss_uo.GetFps();
	}
	
	void Start ()
	{
	
	}
	
	/// 毎フレーム処理
	void Update ()
	{
	
	}
	
	/// 物理演算更新時
	void FixedUpdate ()
	{
		m_frame += m_fps.GetPassedFrame();
		if( m_frame >= UpdateFrame )
		{
			m_label.text	= GetTimeNow().ToString();
			// Subtracting keeps the overshoot: 31 counted with UpdateFrame 30 leaves 1 toward the
			// next refresh.
			m_frame			-= UpdateFrame;
		}
	}
	
	/// すべてのUpdate()終了時に実行
	void LateUpdate ()
	{

	}

	/// 表示時刻のデータ取得（日付）
	System.DateTime GetTimeNow(){ return( DateTimeNist.Now ); }
	
}
