/*
 * Value type that holds the arguments for drawing one piece of wrapped text, so they can be passed
 * or kept together as one value.
 */
using Microsoft.Xna.Framework;

namespace Salad
{
	public struct WrappedTextCall {
		public string str;
		public Rectangle rect;
		public FontMode hAlign;
		public VerticalAlign vAlign;
		public Color color;
		public bool multiline;

		public WrappedTextCall(string str, Rectangle rect, FontMode hAlign, VerticalAlign vAlign,
		                       Color color, bool multiline) {
			this.str = str;
			this.rect = rect;
			this.hAlign = hAlign;
			this.vAlign = vAlign;
			this.color = color;
			this.multiline = multiline;
		}

	}

}
