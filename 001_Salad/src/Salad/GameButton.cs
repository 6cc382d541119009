using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Salad
{
	/// <summary>
	/// A button: a texture centred on Center (times Scale), with an optional caption drawn by
	/// JalviNoComponent.DrawAllButtons. A null sound plays nothing.
	/// </summary>
	public class GameButton
	{
		public Vector2 Center { get; set; }
		public string ButtonTex { get; set; }
		public string Caption { get; set; }
		public string ButtonFont { get; set; }
		public Color CaptionColor { get; set; }
		public bool CaptionMultiline { get; set; }
		public string Sound { get; set; }
		public float Scale { get; set; }
		public int GroupID { get; set; }
		/// <summary>
		/// Caption box as an offset from the texture's top-left corner; null = 75% of the texture.
		/// </summary>
		public Rectangle? TextRectangle { get; set; }

		public GameButton( Vector2 position, string buttonTex, string caption = null, string font = null, Color? captionColor = null, bool captionMultiline = false,
			string sound = "sounds/button", float scale = 1f, int groupID = -1, Rectangle? textRectangle = null )
		{
			Center = position;
			ButtonTex = buttonTex;
			Caption = caption;
			ButtonFont = font;
			CaptionColor = captionColor ?? Color.White;
			CaptionMultiline = captionMultiline;
			Sound = sound;
			Scale = scale;
			GroupID = groupID;
			TextRectangle = textRectangle;
		}

		/// <summary>
		/// True inside the scaled texture rectangle around Center, whether the button is drawn or not.
		/// </summary>
		public bool Contains( Vector2 point )
		{
			Texture2D tex = AssetHelper.GetTexture( ButtonTex );
			return Math.Abs( point.X - Center.X ) <= tex.Width * Scale / 2 && Math.Abs( point.Y - Center.Y ) <= tex.Height * Scale / 2;
		}
	}
}
