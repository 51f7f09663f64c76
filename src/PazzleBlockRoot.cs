using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The puzzle board: builds the grid of PazzleBlock tiles from ObjectBlock, takes traced chains,
/// erases them, refills, and runs bombs, presents, items, skills' board effects and fever.
/// </summary>
public class PazzleBlockRoot : MonoBehaviour
{
	public enum EraseRule { }
	public enum AutoErasePattern { ALL, RANDOM, SQUARE, LINE_X, LINE_Y, CROSS }

	public GameObject ObjectBlock;

	List<PazzleBlock> m_list = new List<PazzleBlock>();
	int m_line_x;
	int m_line_y;
	int m_erase_min;
	int m_erase_bomb;
	float m_fever_start_sec;
	int m_fever_count;

	public List<PazzleBlock> List { get { return m_list; } }
	public int BlockLineX { get { return m_line_x; } }
	public int BlockLineY { get { return m_line_y; } }
	public int BlockEraseMin { get { return m_erase_min; } }
	public int BlockEraseBomb { get { return m_erase_bomb; } }
	public float FeverStartSec { get { return m_fever_start_sec; } }
	public int FeverCount { get { return m_fever_count; } }

	public void Init( EraseRule rule, int line_x, int line_y, int erase_min )
	{
		throw new System.NotImplementedException( "PazzleBlockRoot.Init: building the board" );
	}

	public void InitBlock( int line_x, int line_y )
	{
		throw new System.NotImplementedException( "PazzleBlockRoot.InitBlock: rebuilding the board" );
	}

	public void ChangeEraseMin( int num )
	{
		m_erase_min = num;
	}

	public void ChangeEraseBomb( int num )
	{
		m_erase_bomb = num;
	}

	public void SetFeverStartSec( float sec )
	{
		m_fever_start_sec = sec;
	}

	public void StartGame()
	{
		throw new System.NotImplementedException( "PazzleBlockRoot.StartGame: starting play on the board" );
	}

	public void FinishGame()
	{
		throw new System.NotImplementedException( "PazzleBlockRoot.FinishGame: stopping play on the board" );
	}

	public bool IsBlockFall()
	{
		throw new System.NotImplementedException( "PazzleBlockRoot.IsBlockFall: falling check" );
	}

	public bool IsFever()
	{
		throw new System.NotImplementedException( "PazzleBlockRoot.IsFever: fever state" );
	}

	public bool IsAutoErasePlay()
	{
		throw new System.NotImplementedException( "PazzleBlockRoot.IsAutoErasePlay: auto erase state" );
	}

	public void PlayAutoErase( AutoErasePattern pattern, int param0, int param1 )
	{
		throw new System.NotImplementedException( "PazzleBlockRoot.PlayAutoErase: erasing by pattern" );
	}

	public void ChangeBlockBomb( int num )
	{
		throw new System.NotImplementedException( "PazzleBlockRoot.ChangeBlockBomb: turning tiles into bombs" );
	}

	public void SetEraseMinForce( int erase_min, float sec, System.Action func )
	{
		throw new System.NotImplementedException( "PazzleBlockRoot.SetEraseMinForce: timed erase minimum" );
	}

	public void SetGirthCount( int count, System.Action func )
	{
		throw new System.NotImplementedException( "PazzleBlockRoot.SetGirthCount: boosted tension erasures" );
	}

	public void ChangeBlockPresent( int num )
	{
		throw new System.NotImplementedException( "PazzleBlockRoot.ChangeBlockPresent: turning tiles into presents" );
	}

	public void ChangeBlockItem( PazzleItem.ItemType type, int num )
	{
		throw new System.NotImplementedException( "PazzleBlockRoot.ChangeBlockItem: turning tiles into items" );
	}

	public void StartFever( bool flag )
	{
		throw new System.NotImplementedException( "PazzleBlockRoot.StartFever: fever" );
	}

	public void ChangeBlockChara( int[] chara_array, int num )
	{
		throw new System.NotImplementedException( "PazzleBlockRoot.ChangeBlockChara: refilling tiles with given characters" );
	}
}
