/// <summary>
/// Background music ids numbered from 0; Cnt equals their count, 5.
/// </summary>
public	enum BgmId
{
	Bgm00 = 0,
	Bgm01,
	Bgm02,
	Bgm03,
	Bgm04,
	Cnt,
};
