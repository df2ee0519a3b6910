using System.Drawing;

namespace MilaLio.Properties
{
	/// <summary>
	/// The library's images. The art is missing, so each one is a blank placeholder.
	/// </summary>
	internal static class Resources
	{
		private static Bitmap Blank(int width, int height)
		{
			return new Bitmap(width, height);
		}
		internal static Bitmap Back
		{
			get { return Blank(32, 32); }
		}
		internal static Bitmap Next
		{
			get { return Blank(32, 32); }
		}
		internal static Bitmap win_grille_pen_g
		{
			get { return Blank(16, 16); }
		}
	}
}
