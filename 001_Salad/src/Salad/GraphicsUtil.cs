using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Salad
{
	public class GraphicsUtil
	{
		readonly Texture2D pixel;

		public GraphicsUtil( GraphicsDevice device )
		{
			pixel = new Texture2D( device, 1, 1 );
			pixel.SetData( new[] { Color.White } );
		}

		public void DrawRectangle( SpriteBatch batch, Rectangle rect, Color color )
		{
			batch.Draw( pixel, rect, color );
		}

		/// <summary>
		/// Draws the button texture centred on Center at the button's scale: half-bright grey when
		/// not normal, brightened when selected (more) or hovered (less).
		/// </summary>
		public void DrawButton( SaladSpriteBatch batch, GameButton button, bool selected, bool normal, Color baseColor, bool hover )
		{
			Texture2D tex = AssetHelper.GetTexture( button.ButtonTex );
			Vector2 origin = new Vector2( tex.Width, tex.Height ) / 2;
			Color color = normal ? baseColor : new Color( baseColor.ToVector4() * new Vector4( 0.5f, 0.5f, 0.5f, 1f ) );
			batch.Draw( tex, button.Center, null, color, 0, origin, button.Scale, SpriteEffects.None, 0 );

			int glow = !normal ? 0 : selected ? 80 : hover ? 40 : 0;
			if ( glow > 0 )
			{
				// Alpha 0 on premultiplied textures blends additively: a brighter copy on top.
				batch.Draw( tex, button.Center, null, new Color( glow, glow, glow, 0 ) * ( baseColor.A / 255f ), 0, origin, button.Scale, SpriteEffects.None, 0 );
			}
		}
	}
}
