/*
 * Orders blocks in reading order: rows by ascending Py, then by ascending Px within a row;
 * identical coordinates compare equal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ライン情報の比較クラス
/// </summary>
public class PazzleBlockLineCompare : IComparer<PazzleBlock>
{
	public int Compare( PazzleBlock b1, PazzleBlock b2 )
	{
		if( b1.Py > b2.Py ){
			return 1;
		}else if( b1.Py < b2.Py ){
			return -1;
		}else{
			if( b1.Px > b2.Px ){
				return 1;
			}else if( b1.Px < b2.Px ){
				return -1;
			}
		}
		return 0;
	}
}
