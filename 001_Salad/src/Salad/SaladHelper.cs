/*
 * Shared UI enums for text alignment, button states, asset loading and screen transitions. Also
 * declares the AssetLoad callback, which receives the game object and a content manager.
 */
namespace Salad
{
	public enum VerticalAlign
	{
		Top = 0,
		Center = 1,
		Bottom = 2
	}

	public enum FontMode
	{
		LeftJustify = 0,
		RightJustify = 1,
		Center = 2
	}

	/// <summary>
	/// Each clickable state has a non-clickable twin four values higher.
	/// </summary>
	public enum GameButtonState
	{
		ClickableNormal = 0,
		ClickableGrey = 1,
		ClickableHighlighted = 2,
		ClickableInvisible = 3,
		NonClickableNormal = 4,
		NonClickableGrey = 5,
		NonClickableHighlighted = 6,
		NonClickableInvisible = 7
	}

	public enum LoadType
	{
		Normal = 0,
		PreLoad = 1,
		Demand = 2
	}

	public enum TransitionMode
	{
		None = 0,
		StartFadingIn = 1,
		FadingIn = 2,
		FadedIn = 3,
		StartFadingOut = 4,
		FadingOut = 5,
		StartSlidingIn = 6,
		SlidingIn = 7,
		SlidIn = 8,
		StartSlidingOut = 9,
		SlidingOut = 10,
		PoppedInNoFade = 11
	}

	public delegate void AssetLoad(JalviNo game, Microsoft.Xna.Framework.Content.ContentManager content);
	
}
