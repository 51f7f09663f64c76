/// <summary>
/// Sound effect ids numbered from 0; Cnt equals their count, 4.
/// </summary>
public	enum SeId
{
	RhythmPartSuccess1 = 0,
	RhythmPartSuccess2,
	RhythmPartSuccess3,
	RhythmPartSuccess4,
	Cnt,
};
