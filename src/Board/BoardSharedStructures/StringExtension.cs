using System.Globalization;

namespace BoardUtilities
{
	/// <summary>
	/// Extension methods on strings used around BOARD.
	/// </summary>
	public static class StringExtension
	{
		/// <summary>
		/// Tries to read a number from the string: first as written in the current culture, then in the invariant one.
		/// </summary>
		/// <param name="s">The string.</param>
		/// <param name="d">The number read, 0 if none.</param>
		/// <returns><c>true</c> if the string holds a number.</returns>
		public static bool BoardTryParseNumber(this string s, out double d)
		{
			if (string.IsNullOrEmpty(s))
			{
				d = 0;
				return false;
			}

			return double.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out d)
				|| double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d);
		}
	}
}
