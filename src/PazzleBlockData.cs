/// <summary>
/// What a board tile holds: its type, its character, present or bomb number, and the face shown.
/// </summary>
public class PazzleBlockData
{
    public PazzleBlock.BlockType         Type;
    public int                           CharaType;
    public int                           Present;
    public int                           Bomb;
    public PazzleBlock.CharaFaceType     Face;
};
