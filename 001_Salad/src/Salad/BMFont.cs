using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Salad
{
	/// <summary>
	/// An AngelCode BMFont in the text format: "common" gives the line height, "page" the page
	/// images, "char" the glyphs and "kerning" the pair adjustments. Sizes are in font pixels.
	/// </summary>
	public class BMFont
	{
		struct Glyph
		{
			public Rectangle Source;
			public Vector2 Offset;
			public int Advance, Page;
		}

		static readonly Regex Pair = new Regex( "(\\w+)=(\"[^\"]*\"|\\S+)" );

		readonly Dictionary<int, Glyph> glyphs = new Dictionary<int, Glyph>();
		readonly Dictionary<(int, int), int> kerning = new Dictionary<(int, int), int>();
		readonly Dictionary<int, Texture2D> pages = new Dictionary<int, Texture2D>();

		public int LineHeight { get; private set; }

		/// <summary>
		/// loadPage gets a page file name as written in the .fnt file.
		/// </summary>
		public BMFont( Stream stream, Func<string, Texture2D> loadPage )
		{
			StreamReader reader = new StreamReader( stream );
			string line;
			while ( ( line = reader.ReadLine() ) != null )
			{
				Dictionary<string, string> values = new Dictionary<string, string>();
				foreach ( Match m in Pair.Matches( line ) )
				{
					values[m.Groups[1].Value] = m.Groups[2].Value.Trim( '"' );
				}
				Func<string, int> get = key => int.Parse( values[key], CultureInfo.InvariantCulture );

				string tag = line.Trim().Split( ' ' )[0];
				if ( tag == "common" )
				{
					LineHeight = get( "lineHeight" );
				}
				else if ( tag == "page" )
				{
					pages[get( "id" )] = loadPage( values["file"] );
				}
				else if ( tag == "char" )
				{
					glyphs[get( "id" )] = new Glyph
					{
						Source = new Rectangle( get( "x" ), get( "y" ), get( "width" ), get( "height" ) ),
						Offset = new Vector2( get( "xoffset" ), get( "yoffset" ) ),
						Advance = get( "xadvance" ),
						Page = get( "page" )
					};
				}
				else if ( tag == "kerning" )
				{
					kerning[( get( "first" ), get( "second" ) )] = get( "amount" );
				}
			}
		}

		public float MeasureWidth( string text )
		{
			return DrawString( null, text, Vector2.Zero, 1, Color.White );
		}

		/// <summary>
		/// Draws one line with its top-left at position (skipped when batch is null) and returns
		/// its scaled width. A character the font lacks is drawn as '?', or left out.
		/// </summary>
		public float DrawString( SpriteBatch batch, string text, Vector2 position, float scale, Color color )
		{
			float x = 0;
			int previous = -1;
			foreach ( char c in text )
			{
				Glyph g;
				int id = c;
				if ( !glyphs.TryGetValue( id, out g ) && !glyphs.TryGetValue( id = '?', out g ) )
				{
					continue;
				}
				int kern;
				if ( kerning.TryGetValue( ( previous, id ), out kern ) )
				{
					x += kern;
				}
				if ( batch != null && g.Source.Width > 0 )
				{
					batch.Draw( pages[g.Page], position + ( new Vector2( x, 0 ) + g.Offset ) * scale, g.Source, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0 );
				}
				x += g.Advance;
				previous = id;
			}
			return x * scale;
		}
	}
}
