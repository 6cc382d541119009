/*
 * Adds a Vector2 to Point conversion that truncates each coordinate toward zero, so (-1.7, 2.9)
 * becomes (-1, 2).
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GinRummy
{
	public static class Extensions
	{
		public static Point ToPoint(this Vector2 vector)
		{
			return new Point((int)vector.X, (int)vector.Y);
		}
	}
}
