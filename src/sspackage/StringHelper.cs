namespace sspackage
{
	public static class StringHelper
	{
		/// <summary>Joins two parts of a path or URL with exactly one '/' between them.</summary>
		public static string JoinPath(string left, string right)
		{
			return left.TrimEnd('/') + "/" + right.TrimStart('/');
		}

		public static bool IsEmpty(string str)
		{
			return string.IsNullOrEmpty(str);
		}
	}
}
