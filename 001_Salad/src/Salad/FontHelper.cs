namespace Salad
{
	public static class FontHelper
	{
		/// <summary>
		/// The font to draw the current language with. The fonts shipped here cover one character
		/// set, so every language draws with the font asked for.
		/// </summary>
		public static string SelectFont(string font)
		{
			return font;
		}
	}
}
