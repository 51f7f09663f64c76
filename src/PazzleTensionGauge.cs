using UnityEngine;

/// <summary>
/// The tension gauge of a puzzle stage: filled by erasures and items, raised more by combos within a
/// time window, drained over time; decides whether the bonus stage follows.
/// </summary>
public class PazzleTensionGauge : MonoBehaviour
{
	int m_combo;

	public int Combo { get { return m_combo; } }

	public void Setup( int max, int value, int bonus_in )
	{
		throw new System.NotImplementedException( "PazzleTensionGauge.Setup: gauge setup" );
	}

	public void Setup( int[] rank_array, int value, int bonus_in )
	{
		throw new System.NotImplementedException( "PazzleTensionGauge.Setup: gauge setup from rank scores" );
	}

	public void SetupCombo( float sec, int add, int boost )
	{
		throw new System.NotImplementedException( "PazzleTensionGauge.SetupCombo: combo setup" );
	}

	public void SetupDown( float sec, int value )
	{
		throw new System.NotImplementedException( "PazzleTensionGauge.SetupDown: drain setup" );
	}

	public void Reset( int value )
	{
		throw new System.NotImplementedException( "PazzleTensionGauge.Reset: gauge reset" );
	}

	public void AddValue( int value, bool flag )
	{
		throw new System.NotImplementedException( "PazzleTensionGauge.AddValue: raising the gauge" );
	}

	public bool CheckBonusMode()
	{
		throw new System.NotImplementedException( "PazzleTensionGauge.CheckBonusMode: bonus stage check" );
	}
}
