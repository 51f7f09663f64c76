/*
 * Block pattern record: id, fix flag and cell array.
 */
using UnityEngine;

public class PazzleBlockPatternData
{
    static public int LINE_X = 6;
    static public int LINE_Y = 5;

    public int    Id;
    public bool   Fix;
    public int[]  Array;
};
