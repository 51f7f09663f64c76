/*
 * Awake hands DrawLabel to the ss_ManageValueCounter on the same object, which calls it to write
 * its text into the label.
 */
using UnityEngine;

public class ss_NguiValueCounter : MonoBehaviour
{
	private UILabel						m_label;
	
	private ss_ManageValueCounter		m_counter;

	/// スクリプト初期化
	void Awake ()
	{
		m_label = GetComponent< UILabel >();
	
		m_counter = GetComponent< ss_ManageValueCounter >();
		m_counter.SetCallDrawLabel( new ss_ManageValueCounter.FuncDrawLabel( DrawLabel ) );
		
	}
	
	/// ラベル描画用
	void DrawLabel( string text )
	{
		m_label.text = text;
	}
}
