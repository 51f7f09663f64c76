/// <summary>
/// Target build platforms, numbered implicitly from 0 in declaration order.
/// </summary>
public enum BuildPlatform
{
	WebPlayer,
	Standalones,
	IOS,
	Android,
	WP8,
};
