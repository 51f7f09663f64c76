/*
 * Draws a gauge sprite for the ss_ManageValueGauge on the same object, which receives DrawGauge as
 * its callback in Awake.
 */
using UnityEngine;

public class ss_NguiValueGauge : MonoBehaviour
{
	public enum ScaleType
	{
		SCALE_X,
		SCALE_Y,
	};
	public ScaleType			Type = ScaleType.SCALE_X;
	public bool					RateReverse = false;
	
	private UISprite			m_sprite;
	
	private ss_ManageValueGauge	m_gauge;
	

	/// スクリプト初期化
	void Awake ()
	{
		m_sprite = GetComponent< UISprite >();
	
		m_gauge = GetComponent< ss_ManageValueGauge >();
		m_gauge.SetCallDrawGauge( new ss_ManageValueGauge.FuncDrawGauge( DrawGauge ) );
	}

	// ゲージ描画用
	void DrawGauge( float rate )
	{
		if( RateReverse == true )
		{
			rate = ( 1.0f - rate );
		}

		// The check runs after the optional reversal, so a rate of zero or less hides the sprite.
		// For example, a reversed rate of 1.0 becomes 0 and hides it.
		if( rate <= 0.0f )
		{
			m_sprite.enabled = false;
			return;
		}

		m_sprite.enabled = true;

		ss_NguiControl.SetGauge( m_sprite, rate, ( Type == ScaleType.SCALE_X ) );
	}
}
