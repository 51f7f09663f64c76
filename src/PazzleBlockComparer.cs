/*
 * Orders blocks by local Y position, highest first, so higher blocks sort earlier; blocks at equal
 * height compare as equal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 描画順の比較クラス
/// </summary>
public class PazzleBlockComparer : IComparer<PazzleBlock>
{
	public int Compare( PazzleBlock b1, PazzleBlock b2 )
	{
		if( b1.transform.localPosition.y > b2.transform.localPosition.y ){
			return -1;
		}else if( b1.transform.localPosition.y < b2.transform.localPosition.y ){
			return 1;
		}
		return 0;
	}
}
