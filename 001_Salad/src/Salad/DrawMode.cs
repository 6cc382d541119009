using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Salad
{
	/// <summary>
	/// A screen layout in base units (BaseWidth x BaseHeight) and the fit that JalviNo.SetupDrawMode
	/// computes for it: a uniform Scale and a letterbox Translate in screen pixels.
	/// </summary>
	public class DrawMode
	{
		public int BaseWidth, BaseHeight;
		public Vector2 Scale = Vector2.One;
		public Vector2 Translate;
		public GameButton[] Buttons;
		/// <summary>
		/// Buttons by GroupID; null until InitializeDrawMode is given buttons.
		/// </summary>
		public Dictionary<int, List<GameButton>> ButtonGroupMapping;
		/// <summary>
		/// The slide offset of the running screen transition, in screen pixels.
		/// </summary>
		public Matrix TransitionTransform = Matrix.Identity;

		public DrawMode( int baseWidth, int baseHeight )
		{
			BaseWidth = baseWidth;
			BaseHeight = baseHeight;
		}

		/// <summary>
		/// Base units to screen pixels: scale, then translate. JalviNo.GetRawTouchState undoes it.
		/// </summary>
		public Matrix Transform
		{
			get { return Matrix.CreateScale( Scale.X, Scale.Y, 1 ) * Matrix.CreateTranslation( Translate.X, Translate.Y, 0 ); }
		}

		/// <summary>
		/// The letterbox on each side, in base units.
		/// </summary>
		public float PaddingWidth
		{
			get { return Translate.X / Scale.X; }
		}

		public float PaddingHeight
		{
			get { return Translate.Y / Scale.Y; }
		}
	}
}
