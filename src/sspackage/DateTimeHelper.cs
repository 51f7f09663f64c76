namespace sspackage
{
	public static class DateTimeHelper
	{
	}
}
