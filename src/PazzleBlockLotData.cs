/*
 * Lot entry that gives a block type, character and weight.
 */
using System;
using UnityEngine;

[Serializable]
public class PazzleBlockLotData
{
    public PazzleBlock.BlockType    Type            ;
    public int                      CharaType       ;
    public int                      Lot             ;
    public float                    InvalidSec      ;
    public Action                   InvalidEndCallback;

    public PazzleBlockLotData( int chara_type,int lot=10 )
    {
        CharaType = chara_type;
        Lot = lot;
        Type = GetBlockType( chara_type );
    }

    /// <summary>
    /// Uses CharacterData once WebMasterData is received; otherwise ss_u.Repeat derives the type
    /// from chara_type, bounded by 0 and NOUGHT.
    /// </summary>
    static public PazzleBlock.BlockType GetBlockType( int chara_type )
    {
        if( WebMasterData.Instance.IsRecv == true ){
            return CharacterData.Instance.GetCharaBlockType( chara_type );
        } else {
            return (PazzleBlock.BlockType)ss_u.Repeat( chara_type,0,(int)PazzleBlock.BlockType.NOUGHT );
        }
    }
};
