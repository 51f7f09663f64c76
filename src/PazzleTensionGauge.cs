using UnityEngine;

/// <summary>
/// The tension gauge of a puzzle stage: filled by erasures and items, raised more by combos within a
/// time window, drained over time; full, it starts the fever; it decides whether the bonus stage
/// follows.
/// </summary>
public class PazzleTensionGauge : MonoBehaviour
{
	public ss_ManageValueGauge Gauge;

	int m_combo;
	int m_max;
	int m_value;
	int m_bonus_in;
	float m_combo_sec;
	int m_combo_add;
	int m_combo_boost;
	float m_combo_rest;
	float m_down_sec;
	int m_down_value;
	float m_down_passed;

	PazzleTime m_time;
	PazzleBlockRoot m_root;

	public int Combo { get { return m_combo; } }

	//============================================================
	/// <summary>
	/// 起動
	/// </summary>
	//============================================================
	void Awake()
	{
		m_time = FindObjectOfType<PazzleTime>();
		m_root = FindObjectOfType<PazzleBlockRoot>();
	}

	//============================================================
	/// <summary>
	/// 固定更新: the combo window closes, and out of fever the value drains by steps.
	/// </summary>
	//============================================================
	void FixedUpdate()
	{
		if( !m_time.IsBusy( false, true ) )
		{
			return;
		}

		if( m_combo_rest > 0f )
		{
			m_combo_rest -= Time.fixedDeltaTime;
			if( m_combo_rest <= 0f )
			{
				m_combo = 0;
			}
		}

		if( m_down_sec > 0f && !m_root.IsFever() )
		{
			m_down_passed += Time.fixedDeltaTime;
			if( m_down_passed >= m_down_sec )
			{
				m_down_passed -= m_down_sec;
				SetValue( m_value - m_down_value );
			}
		}
	}

	public void Setup( int max, int value, int bonus_in )
	{
		m_max = max;
		m_bonus_in = bonus_in;
		Gauge.Setup( max, value );
		Reset( value );
	}

	/// <summary>
	/// The highest rank score is the gauge's max.
	/// </summary>
	public void Setup( int[] rank_array, int value, int bonus_in )
	{
		Setup( rank_array[rank_array.Length - 1], value, bonus_in );
	}

	public void SetupCombo( float sec, int add, int boost )
	{
		m_combo_sec = sec;
		m_combo_add = add;
		m_combo_boost = boost;
	}

	public void SetupDown( float sec, int value )
	{
		m_down_sec = sec;
		m_down_value = value;
	}

	public void Reset( int value )
	{
		m_combo = 0;
		m_combo_rest = 0f;
		m_down_passed = 0f;
		SetValue( value );
	}

	/// <summary>
	/// An erasure (is_erase) within the combo window of the one before counts up the combo and adds
	/// ComboAdd for each step past the first, times the boost. The full gauge starts the fever.
	/// </summary>
	public void AddValue( int value, bool is_erase )
	{
		if( is_erase )
		{
			m_combo = ( m_combo_rest > 0f ) ? m_combo + 1 : 1;
			m_combo_rest = m_combo_sec;
			value += m_combo_add * ( m_combo - 1 ) * Mathf.Max( m_combo_boost, 1 );
		}
		SetValue( m_value + value );

		if( m_max > 0 && m_value >= m_max && !m_root.IsFever() )
		{
			m_root.StartFever( true );
		}
	}

	public bool CheckBonusMode()
	{
		return m_bonus_in > 0 && m_value >= m_bonus_in;
	}

	void SetValue( int value )
	{
		m_value = Mathf.Clamp( value, 0, Mathf.Max( m_max, 0 ) );
		Gauge.SetValue( m_value );
	}
}
