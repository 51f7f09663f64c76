/// <summary>
/// Rarity grades with explicit values 0 to 4, ascending from N to PPR.
/// </summary>
public enum RarityT
{
	N	=	0,
	R	=	1,
	SR	=	2,
	PR	=	3,
	PPR	=	4,
};
