using System.Globalization;

namespace Utilities
{
	public static class StringParsing
	{
		/// <summary>
		/// Reads an integer written with or without a sign; text that is not one gives 0.
		/// </summary>
		public static int ParseInt(string text)
		{
			int value;
			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
		}
	}
}
