using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Salad
{
	/// <summary>
	/// A SpriteBatch that remembers how it was begun, so that inside one Begin/End it can begin
	/// again with another matrix (MatrixContext) or with clipping (StartClipping), and fits text
	/// into rectangles with BMFonts.
	/// </summary>
	public class SaladSpriteBatch : SpriteBatch
	{
		static readonly RasterizerState Clipped = new RasterizerState { CullMode = CullMode.CullCounterClockwiseFace, ScissorTestEnable = true };

		SpriteSortMode sortMode;
		BlendState blendState;
		SamplerState samplerState;
		DepthStencilState depthStencilState;
		RasterizerState rasterizerState, unclippedState;
		Effect effect;
		Matrix matrix = Matrix.Identity;
		readonly Stack<Matrix> savedMatrices = new Stack<Matrix>();

		public SaladSpriteBatch( GraphicsDevice device ) : base( device )
		{
		}

		public new void Begin( SpriteSortMode sortMode = SpriteSortMode.Deferred, BlendState blendState = null, SamplerState samplerState = null,
			DepthStencilState depthStencilState = null, RasterizerState rasterizerState = null, Effect effect = null, Matrix? transformMatrix = null )
		{
			this.sortMode = sortMode;
			this.blendState = blendState;
			this.samplerState = samplerState;
			this.depthStencilState = depthStencilState;
			this.rasterizerState = rasterizerState;
			this.effect = effect;
			matrix = transformMatrix ?? Matrix.Identity;
			savedMatrices.Clear();
			BeginAgain();
		}

		void BeginAgain()
		{
			base.Begin( sortMode, blendState, samplerState, depthStencilState, rasterizerState, effect, matrix );
		}

		public void SaveContext()
		{
			savedMatrices.Push( matrix );
		}

		/// <summary>
		/// Ends the running batch and begins it again with the same settings and this matrix.
		/// </summary>
		public void MatrixContext( Matrix transform )
		{
			End();
			matrix = transform;
			BeginAgain();
		}

		/// <summary>
		/// Begins again with the matrix of the matching SaveContext.
		/// </summary>
		public void RestoreContext()
		{
			MatrixContext( savedMatrices.Pop() );
		}

		/// <summary>
		/// Clips what follows to rect, given in the units of the current matrix.
		/// </summary>
		public void StartClipping( Rectangle rect )
		{
			Vector2 topLeft = Vector2.Transform( new Vector2( rect.Left, rect.Top ), matrix );
			Vector2 bottomRight = Vector2.Transform( new Vector2( rect.Right, rect.Bottom ), matrix );
			End();
			Point from = new Point( (int) Math.Round( topLeft.X ), (int) Math.Round( topLeft.Y ) );
			Point to = new Point( (int) Math.Round( bottomRight.X ), (int) Math.Round( bottomRight.Y ) );
			GraphicsDevice.ScissorRectangle = Rectangle.Intersect( new Rectangle( from, to - from ), GraphicsDevice.Viewport.Bounds );
			unclippedState = rasterizerState;
			rasterizerState = Clipped;
			BeginAgain();
		}

		public void StopClipping()
		{
			End();
			rasterizerState = unclippedState;
			BeginAgain();
		}

		public void DrawAssetCentered( Texture2D texture, Vector2 center, Color color )
		{
			Draw( texture, center, null, color, 0, new Vector2( texture.Width, texture.Height ) / 2, 1, SpriteEffects.None, 0 );
		}

		/// <summary>
		/// Fits text into rect: broken at '\n', wrapped on words when multiline, shrunk (never
		/// grown) until it fits. Of several fonts the one that comes out largest is used.
		/// </summary>
		public void DrawWrappedString( string text, Rectangle rect, FontMode fontMode, VerticalAlign vAlign, Color color, bool multiline, params BMFont[] fonts )
		{
			if ( string.IsNullOrEmpty( text ) )
			{
				return;
			}
			BMFont best = null;
			float bestScale = 0;
			foreach ( BMFont font in fonts )
			{
				float scale = Fit( font, text, rect, multiline );
				if ( best == null || scale * font.LineHeight > bestScale * best.LineHeight )
				{
					best = font;
					bestScale = scale;
				}
			}
			DrawLines( best, text, rect, fontMode, vAlign, color, multiline, bestScale );
		}

		/// <summary>
		/// Draws a group of texts in one font at one common scale: the largest at which all fit.
		/// </summary>
		public void DrawWrappedString( BMFont font, WrappedTextCall[] calls )
		{
			float scale = 1;
			foreach ( WrappedTextCall call in calls )
			{
				if ( !string.IsNullOrEmpty( call.str ) )
				{
					scale = Math.Min( scale, Fit( font, call.str, call.rect, call.multiline ) );
				}
			}
			foreach ( WrappedTextCall call in calls )
			{
				if ( !string.IsNullOrEmpty( call.str ) )
				{
					DrawLines( font, call.str, call.rect, call.hAlign, call.vAlign, call.color, call.multiline, scale );
				}
			}
		}

		void DrawLines( BMFont font, string text, Rectangle rect, FontMode fontMode, VerticalAlign vAlign, Color color, bool multiline, float scale )
		{
			List<string> lines = Wrap( font, text, rect.Width / scale, multiline );
			float lineHeight = font.LineHeight * scale;
			float y = rect.Y;
			if ( vAlign == VerticalAlign.Center )
			{
				y += ( rect.Height - lines.Count * lineHeight ) / 2;
			}
			else if ( vAlign == VerticalAlign.Bottom )
			{
				y = rect.Bottom - lines.Count * lineHeight;
			}
			foreach ( string line in lines )
			{
				float width = font.MeasureWidth( line ) * scale;
				float x = fontMode == FontMode.LeftJustify ? rect.X : fontMode == FontMode.RightJustify ? rect.Right - width : rect.X + ( rect.Width - width ) / 2;
				font.DrawString( this, line, new Vector2( x, y ), scale, color );
				y += lineHeight;
			}
		}

		/// <summary>
		/// The largest scale up to 1 at which the text fits in rect. A smaller scale never wraps
		/// into more lines, so a bisection finds it.
		/// </summary>
		static float Fit( BMFont font, string text, Rectangle rect, bool multiline )
		{
			if ( Fits( font, text, rect, multiline, 1 ) )
			{
				return 1;
			}
			float low = 0, high = 1;
			for ( int i = 0; i < 12; i++ )
			{
				float scale = ( low + high ) / 2;
				if ( Fits( font, text, rect, multiline, scale ) )
				{
					low = scale;
				}
				else
				{
					high = scale;
				}
			}
			return low;
		}

		static bool Fits( BMFont font, string text, Rectangle rect, bool multiline, float scale )
		{
			List<string> lines = Wrap( font, text, rect.Width / scale, multiline );
			return lines.Count * font.LineHeight * scale <= rect.Height && lines.TrueForAll( line => font.MeasureWidth( line ) * scale <= rect.Width );
		}

		/// <summary>
		/// Splits at '\n' and, when multiline, at the last space that keeps a line within width
		/// (font units). A word longer than width stays whole on its own line.
		/// </summary>
		static List<string> Wrap( BMFont font, string text, float width, bool multiline )
		{
			List<string> lines = new List<string>();
			foreach ( string paragraph in text.Replace( "\r", "" ).Split( '\n' ) )
			{
				if ( !multiline )
				{
					lines.Add( paragraph );
					continue;
				}
				string line = null;
				foreach ( string word in paragraph.Split( ' ' ) )
				{
					string longer = line == null ? word : line + " " + word;
					if ( line != null && font.MeasureWidth( longer ) > width )
					{
						lines.Add( line );
						line = word;
					}
					else
					{
						line = longer;
					}
				}
				lines.Add( line );
			}
			return lines;
		}
	}
}
