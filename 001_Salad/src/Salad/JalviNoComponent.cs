/*
 * Provides a base screen component that owns a list of buttons per draw mode, turns touch, mouse
 * and keyboard input into presses, draws those buttons with their captions, and runs fade, slide
 * and pop transitions between a parent and its child screens. InitializeDrawMode registers buttons
 * and grows the per-button state lists. Update fills those lists and calls ButtonSelected, and
 * DrawAllButtons reads them together with GetButtonState. The Child* methods set transitionMode
 * and the parent's ActiveChild. UpdateChildTransitions then advances the timed states, and
 * GetChildTransitionValue turns elapsed time into a 0 to 1 value.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;

namespace Salad
{
	public class JalviNoComponent : DrawableGameComponent
	{
		/// <summary>
		/// Scales the button texture size into the default caption box: a 200x80 texture gives a
		/// 150x60 box centred on the button.
		/// </summary>
		public static readonly float BUTTON_TEXT_SCALE_CONST = 0.75f;

		/// <summary>
		/// UpdateChildTransitions ends the timed states after these durations, and
		/// GetChildTransitionValue divides elapsed time by them.
		/// </summary>
		protected readonly TimeSpan TRANSITION_FADE_TIME = TimeSpan.FromMilliseconds( 700 );
		protected readonly TimeSpan TRANSITION_SLIDE_TIME = TimeSpan.FromMilliseconds( 700 );

		protected JalviNo game;
		protected SaladSpriteBatch batch;

		/// <summary>
		/// These three lists are indexed by a button's position in DrawMode.Buttons and are shared
		/// by every draw mode. They are sized to the longest button array seen and never shrink. A
		/// buttonTouchId of -1 means no touch owns that button.
		/// </summary>
		protected List<bool> buttonSelected;
		protected List<bool> buttonHover;
		protected List<int> buttonTouchId;

		/// <summary>
		/// When this flag is false, Update resets curKeyboardButton to -1 every frame; -1 means no
		/// button has keyboard focus.
		/// </summary>
		protected bool keyboardButtonsEnabled;
		protected int curKeyboardButton = -1;

		internal JalviNoComponent ActiveChild;
		internal JalviNoComponent Parent;

		/// <summary>
		/// transitionTime counts up from zero while transitionMode is a running fade or slide
		/// state.
		/// </summary>
		internal TransitionMode transitionMode;
		internal TimeSpan transitionTime;

		/// <summary>
		/// Holds asset names waiting to be demanded; it is set to null once they have been
		/// demanded.
		/// </summary>
		internal List<string> demandAssets;

		internal List<DrawMode> AllDrawModes;
		/// <summary>
		/// Update and the drawing routines index DrawMode.Buttons, so this must be set before the
		/// component is enabled or drawn.
		/// </summary>
		internal DrawMode DrawMode;

		public JalviNoComponent( JalviNo game ) : base( game )
		{
			this.game = game;
			AllDrawModes = new List<DrawMode>();
			buttonSelected = new List<bool>();
			buttonHover = new List<bool>();
			buttonTouchId = new List<int>();

			// Starts hidden and disabled until one of the Child* methods shows it.
			Visible = Enabled = false;
		}

		public override void Initialize()
		{
			base.Initialize();
			// The sprite batch is taken from the game here, so Initialize must run before any
			// drawing; RegisterChild does this for children.
			batch = game.gameBatch;
		}

		public void InitializeDrawMode( DrawMode drawMode, params GameButton[] buttons )
		{
			// A null array gives an empty button array, and no ButtonGroupMapping is built in that
			// case, so DrawAllButtons returns after its first loop.
			if ( buttons == null )
			{
				drawMode.Buttons = new GameButton[0];
			}
			else
			{
				drawMode.Buttons = buttons;
				// Grows the state lists without ever shrinking them: modes with 3 and then 5
				// buttons leave all three lists with 5 entries.
				while ( buttonTouchId.Count < buttons.Length )
				{
					buttonTouchId.Add( -1 );
					buttonSelected.Add( false );
					buttonHover.Add( false );
				}
				// Groups buttons by GroupID. DrawAllButtons skips key -1 here and draws the
				// captions of those ungrouped buttons in a separate pass.
				drawMode.ButtonGroupMapping = new Dictionary<int, List<GameButton>>();
				foreach ( GameButton b in drawMode.Buttons )
				{
					if ( !drawMode.ButtonGroupMapping.ContainsKey( b.GroupID ) )
					{
						drawMode.ButtonGroupMapping.Add( b.GroupID, new List<GameButton>() );
					}
					drawMode.ButtonGroupMapping[b.GroupID].Add( b );
				}
			}
			// Re-initializing the same draw mode replaces its buttons but does not add the mode to
			// the list a second time.
			if ( !AllDrawModes.Contains( drawMode ) )
			{
				AllDrawModes.Add( drawMode );
			}
		}
		
		public virtual void OnResize()
		{
		}


		public bool IsTransitioning
		{
			get
			{
				// Idle states such as FadedIn, SlidIn, PoppedInNoFade and None count as not
				// transitioning; any Start* or running state counts, as does a transition in the
				// game itself.
				return game.IsTransitioning || transitionMode == TransitionMode.FadingIn || transitionMode == TransitionMode.FadingOut ||
						transitionMode == TransitionMode.SlidingOut || transitionMode == TransitionMode.SlidingIn ||
						transitionMode == TransitionMode.StartFadingIn || transitionMode == TransitionMode.StartFadingOut ||
						transitionMode == TransitionMode.StartSlidingIn || transitionMode == TransitionMode.StartSlidingOut;
			}
		}
		
		
		/// <summary>
		/// Can be called more than once, and repeated names are kept.
		/// </summary>
		protected void RegisterDemandAssets( params string[] assets )
		{
			if ( demandAssets == null )
			{
				demandAssets = new List<string>();
			}
			demandAssets.AddRange( assets );
		}

		public void DemandAllAssets()
		{
			if ( demandAssets != null )
			{
				foreach ( string asset in demandAssets )
				{
					AssetHelper.Demand( asset );
				}
				// Clearing the list means a later ChildFadeIn or pop-in does not demand the same
				// assets again.
				demandAssets = null;
			}
		}


		#region DRAWING ROUTINES

		/// <summary>
		/// Draws in three passes: first the button graphics, then the captions of each group in one
		/// batched call, then the caption of each ungrouped button on its own. A button is drawn
		/// highlighted when it is pressed, in a highlighted state, or has keyboard focus.
		/// </summary>
		protected void DrawAllButtons()
		{
			for ( int i = 0; i<DrawMode.Buttons.Length; i++ )
			{
				GameButtonState buttonState = GetButtonState( i );
				if ( buttonState != GameButtonState.ClickableInvisible && buttonState != GameButtonState.NonClickableInvisible )
				{
					// The second flag is true only for the Normal and Highlighted states; other
					// visible states, such as ClickableGrey, are drawn with it false.
					game.Util.DrawButton( batch, DrawMode.Buttons[i], buttonSelected[i] || buttonState == GameButtonState.ClickableHighlighted || 
																buttonState == GameButtonState.NonClickableHighlighted || curKeyboardButton == i,
																buttonState == GameButtonState.ClickableNormal || buttonState == GameButtonState.ClickableHighlighted ||
																buttonState == GameButtonState.NonClickableNormal || buttonState == GameButtonState.NonClickableHighlighted,
																Color.White, buttonHover[i] );	
				}
			}

			if ( DrawMode.ButtonGroupMapping == null )
			{
				return;	// no buttons; nothing else to draw
			}

			// draw all grouped buttons AND their text
			foreach ( var kvp in DrawMode.ButtonGroupMapping )
			{
				if ( kvp.Key != -1 )
				{
					List<GameButton> buttons = kvp.Value;
					List<WrappedTextCall> textCalls = new List<WrappedTextCall>();
					bool addText = false;
					// Walks DrawMode.Buttons instead of the group list, so that the index i is
					// available for GetButtonState and the pressed state.
					for ( int i = 0; i < DrawMode.Buttons.Length; i++ )
					{
						GameButton b = DrawMode.Buttons[i];
						if ( buttons.Contains( b ) )
						{
							Texture2D bTex = AssetHelper.GetTexture( b.ButtonTex );
							GameButtonState buttonState = GetButtonState( i );
							if ( buttonState != GameButtonState.NonClickableInvisible && buttonState != GameButtonState.ClickableInvisible )
							{
								Color captionColor = b.CaptionColor;
								// Any visible state other than Normal or Highlighted gets a grey
								// caption.
								if ( buttonState != GameButtonState.ClickableNormal && buttonState != GameButtonState.ClickableHighlighted &&
										buttonState != GameButtonState.NonClickableNormal && buttonState != GameButtonState.NonClickableHighlighted )
								{
									// grey it out when a button is disabled
									captionColor = new Color( 100, 100, 100, 255 );
								}
								else if ( buttonSelected[i] || buttonState == GameButtonState.ClickableHighlighted || 
											buttonState == GameButtonState.NonClickableHighlighted || curKeyboardButton == i )
								{
									// make it extra-bright when a button is selected
									captionColor = new Color( 255, 255, 255, 135 );
								}
								
								// A caption is drawn only when the button names a font.
								if ( b.ButtonFont != null && b.ButtonFont.Length > 0 )
								{
									AssetHelper.GetBMFont( b.ButtonFont );
									float captionWidth = bTex.Width * BUTTON_TEXT_SCALE_CONST;
									float captionHeight = bTex.Height * BUTTON_TEXT_SCALE_CONST;
									// Adding 0.5 before the cast rounds positive values to the
									// nearest pixel. For example, centre (400,300) with a 200x80
									// texture gives a 150x60 box at (325,270).
									Rectangle textRect = new Rectangle( (int) (b.Center.X - captionWidth/2 + 0.5f), (int) (b.Center.Y - captionHeight/2 + 0.5f), (int) (captionWidth + 0.5f), (int) (captionHeight + 0.5f) );
									if ( b.TextRectangle != null )
									{
										// TextRectangle is measured from the texture's top-left
										// corner. For example, centre (400,300), a 200x80 texture
										// and an offset of (10,5,100,40) give (310,265,100,40);
										// note that bTex.Width/2 uses integer division.
										textRect = new Rectangle( (int) (b.Center.X - bTex.Width/2 + b.TextRectangle.Value.Left + 0.5f), (int) (b.Center.Y - bTex.Height/2 + b.TextRectangle.Value.Top + 0.5f), b.TextRectangle.Value.Width, b.TextRectangle.Value.Height );
									}
									textCalls.Add( new WrappedTextCall( b.Caption, textRect, FontMode.Center, VerticalAlign.Center, captionColor, b.CaptionMultiline ) );
									addText = true;
								}
							}
						}
					}
					if ( addText )
					{
						// The whole group is drawn with the font of its first button, so the other
						// members' fonts are not used here.
						batch.DrawWrappedString( AssetHelper.GetBMFont( buttons[0].ButtonFont ), textCalls.ToArray() );
					}
				}
			}
			// draw the text of ungrouped buttons
			for ( int i = 0; i<DrawMode.Buttons.Length; i++ )
			{
				GameButton b = DrawMode.Buttons[i];
				if ( b.GroupID == -1 )
				{
					Texture2D bTex = AssetHelper.GetTexture( b.ButtonTex );
					GameButtonState buttonState = GetButtonState( i );
					if ( buttonState != GameButtonState.NonClickableInvisible && buttonState != GameButtonState.ClickableInvisible )
					{
						Color captionColor = b.CaptionColor;
						if ( buttonState != GameButtonState.ClickableNormal && buttonState != GameButtonState.ClickableHighlighted &&
								buttonState != GameButtonState.NonClickableNormal && buttonState != GameButtonState.NonClickableHighlighted )
						{
							// grey it out when a button is disabled
							captionColor = new Color( 100, 100, 100, 255 );
						}
						else if ( buttonSelected[i] || buttonState == GameButtonState.ClickableHighlighted ||
									buttonState == GameButtonState.NonClickableHighlighted || curKeyboardButton == i )
						{
							// Unlike grouped captions, which turn white, an ungrouped caption
							// keeps its own colour with alpha set to 135.
							captionColor = new Color( b.CaptionColor, 135 );
						}

						if ( b.ButtonFont != null && b.ButtonFont.Length > 0 )
						{
							BMFont font = AssetHelper.GetBMFont( b.ButtonFont );
							float captionWidth = bTex.Width * BUTTON_TEXT_SCALE_CONST;
							float captionHeight = bTex.Height * BUTTON_TEXT_SCALE_CONST;
							Rectangle textRect = new Rectangle( (int) (b.Center.X - captionWidth/2 + 0.5f), (int) (b.Center.Y - captionHeight/2 + 0.5f), (int) (captionWidth + 0.5f), (int) (captionHeight + 0.5f) );
							if ( b.TextRectangle != null )
							{
								textRect = new Rectangle( (int) (b.Center.X - bTex.Width/2 + b.TextRectangle.Value.Left + 0.5f), (int) (b.Center.Y - bTex.Height/2 + b.TextRectangle.Value.Top + 0.5f), b.TextRectangle.Value.Width, b.TextRectangle.Value.Height );
							}
							batch.DrawWrappedString( b.Caption, textRect, FontMode.Center, VerticalAlign.Center, captionColor, b.CaptionMultiline, font );
						}
					}
				}
			}
		}

		/// <summary>
		/// Indices past the end of the button array are ignored. Unlike DrawAllButtons, keyboard
		/// focus does not highlight the button, and the caller chooses its colour.
		/// </summary>
		protected void DrawButton( int button, Color baseColor )
		{
			if ( button >= DrawMode.Buttons.Length )
			{
				return;
			}

			GameButtonState buttonState = GetButtonState( button );
			if ( buttonState != GameButtonState.NonClickableInvisible && buttonState != GameButtonState.ClickableInvisible )
			{
				game.Util.DrawButton( batch, DrawMode.Buttons[button], buttonSelected[button] || buttonState == GameButtonState.ClickableHighlighted ||
																buttonState == GameButtonState.NonClickableHighlighted,
																buttonState == GameButtonState.ClickableNormal || buttonState == GameButtonState.ClickableHighlighted ||
																buttonState == GameButtonState.NonClickableNormal || buttonState == GameButtonState.NonClickableHighlighted,
																baseColor, buttonHover[button] );
			}
		}

		#endregion

		/// <summary>
		/// Must be called before any Child* method, since those methods use Parent.
		/// </summary>
		protected void RegisterChild( JalviNoComponent child )
		{
			child.Initialize();
			child.Parent = this;
		}

		/// <summary>
		/// The component is enabled at once. UpdateChildTransitions turns StartFadingIn into
		/// FadingIn.
		/// </summary>
		public virtual void ChildFadeIn()
		{
			Parent.ActiveChild = this;
			transitionMode = TransitionMode.StartFadingIn;
			game.SetupDrawMode( this );
			DemandAllAssets();
			Enabled = Visible = true;
		}

		/// <summary>
		/// The component stays visible but disabled until UpdateChildTransitions reaches SlidIn and
		/// enables it.
		/// </summary>
		public virtual void ChildSlideIn()
		{
			Parent.ActiveChild = this;
			transitionMode = TransitionMode.StartSlidingIn;
			game.SetupDrawMode( this );
			DemandAllAssets();
			Enabled = false;
			Visible = true;
		}

		/// <summary>
		/// No timed state is used: FadedIn makes GetChildTransitionValue return 1 immediately.
		/// </summary>
		public virtual void ChildPopIn()
		{
			Parent.ActiveChild = this;
			game.SetupDrawMode( this );
			DemandAllAssets();
			Enabled = Visible = true;
			transitionMode = TransitionMode.FadedIn;
		}

		public virtual void ChildPopInNoFade()
		{
			ChildPopIn();
			// GetChildTransitionValue returns 0 for PoppedInNoFade.
			transitionMode = TransitionMode.PoppedInNoFade;
		}

		/// <summary>
		/// Input stops at once, but the component stays visible and active until the slide ends.
		/// UpdateChildTransitions then hides it and clears the parent's ActiveChild.
		/// </summary>
		public virtual void ChildSlideOut()
		{
			transitionMode = TransitionMode.StartSlidingOut;
			Enabled = false;
		}

		/// <summary>
		/// The component is removed at once, and transitionMode is left as it was.
		/// </summary>
		public virtual void ChildPopOut()
		{
			Parent.ActiveChild = null;
			Enabled = Visible = false;
		}

		protected override void OnVisibleChanged( object sender, EventArgs args )
		{
			base.OnVisibleChanged( sender, args );
			// Clears pressed, hover and touch ownership whenever visibility changes, so a press
			// does not carry over to the next time the screen is shown. All three lists have the
			// same length.
			for ( int i = 0; i<buttonSelected.Count; i++ )
			{
				buttonSelected[i] = false;
				buttonHover[i] = false;
				buttonTouchId[i] = -1;
			}
			if ( keyboardButtonsEnabled )
			{
				curKeyboardButton = -1;
			}
		}

		/// <summary>
		/// Update calls this when a touch is released inside a clickable button, or when Space or
		/// Enter is pressed on the focused button.
		/// </summary>
		public virtual void ButtonSelected( int button )
		{
			// Do any game specific stuff
		}

		/// <summary>
		/// By default every button is ClickableNormal; subclasses override this to grey out,
		/// highlight or hide buttons.
		/// </summary>
		protected virtual GameButtonState GetButtonState( int button )
		{
			return GameButtonState.ClickableNormal;
		}

		internal virtual void OnBackButton()
		{
			// Pops this component out whenever the parent has any active child.
			if ( Parent != null && Parent.ActiveChild != null )
			{
				ChildPopOut();
			}
		}

		/// <summary>
		/// Fades are linear: 350 ms into a 700 ms fade gives 0.5 while fading in and 0.5 while
		/// fading out. Slides ease with a cube: at 350 ms, sliding in gives 0.5³ = 0.125 and
		/// sliding out gives 0.875. StartSlidingIn returns 1 to match the first frame of a slide;
		/// every other state returns 0.
		/// </summary>
		public float GetChildTransitionValue()
		{
			if ( transitionMode == TransitionMode.FadingIn )
			{
				return MathHelper.Clamp( (float) (transitionTime.TotalSeconds / TRANSITION_FADE_TIME.TotalSeconds), 0, 1 );
			}
			else if ( transitionMode == TransitionMode.FadingOut )
			{
				return 1 - MathHelper.Clamp( (float) (transitionTime.TotalSeconds / TRANSITION_FADE_TIME.TotalSeconds), 0, 1 );
			}
			else if ( transitionMode == TransitionMode.FadedIn )
			{
				return 1;
			}
			else if ( transitionMode == TransitionMode.SlidingIn )
			{
				return (float) Math.Pow( 1 - transitionTime.TotalSeconds / TRANSITION_SLIDE_TIME.TotalSeconds, 3 );
			}
			else if ( transitionMode == TransitionMode.SlidingOut )
			{
				return 1 - (float) Math.Pow( 1 - transitionTime.TotalSeconds / TRANSITION_SLIDE_TIME.TotalSeconds, 3 );
			}
			else if ( transitionMode == TransitionMode.StartSlidingIn )
			{
				return 1;
			}
			return 0;
		}
		
		public void UpdateChildTransitions( GameTime gameTime )
		{
			// In the same call, a Start* state resets the timer, switches to its running state and
			// then adds this frame's elapsed time, so the first frame already advances the
			// transition.
			if ( transitionMode == TransitionMode.StartFadingIn )
			{
				transitionTime = TimeSpan.Zero;
				transitionMode = TransitionMode.FadingIn;
			}
			else if ( transitionMode == TransitionMode.StartFadingOut )
			{
				transitionTime = TimeSpan.Zero;
				transitionMode = TransitionMode.FadingOut;
			}
			else if ( transitionMode == TransitionMode.StartSlidingIn )
			{
				transitionTime = TimeSpan.Zero;
				transitionMode = TransitionMode.SlidingIn;
			}
			else if ( transitionMode == TransitionMode.StartSlidingOut )
			{
				transitionTime = TimeSpan.Zero;
				transitionMode = TransitionMode.SlidingOut;
			}

			if ( transitionMode == TransitionMode.FadingIn )
			{
				transitionTime += gameTime.ElapsedGameTime;
				// The comparison is strict, so at exactly 700 ms the fade is still running.
				if ( transitionTime > TRANSITION_FADE_TIME )
				{
					transitionMode = TransitionMode.FadedIn;
				}
			}
			else if ( transitionMode == TransitionMode.FadingOut )
			{
				transitionTime += gameTime.ElapsedGameTime;
				if ( transitionTime > TRANSITION_FADE_TIME )
				{
					transitionMode = TransitionMode.None;
				}
			}
			else if ( transitionMode == TransitionMode.SlidingIn )
			{
				transitionTime += gameTime.ElapsedGameTime;
				if ( transitionTime > TRANSITION_SLIDE_TIME )
				{
					transitionMode = TransitionMode.SlidIn;
					Enabled = true;
				}
			}
			else if ( transitionMode == TransitionMode.SlidingOut )
			{
				transitionTime += gameTime.ElapsedGameTime;
				if ( transitionTime > TRANSITION_SLIDE_TIME )
				{
					transitionMode = TransitionMode.None;
					Visible = false;
					// A slide-out needs a non-null Parent to finish.
					Parent.ActiveChild = null;
				}
			}
		}
		
		public TouchCollection GetTrueTouchState()
		{
			return game.GetRawTouchState( DrawMode );
		}

		public Vector2 GetTrueMouseVector()
		{
			MouseState mState = Mouse.GetState();
			Vector2 mPos = new Vector2( mState.X, mState.Y );
			DrawMode dm = DrawMode;
			// Maps the mouse into draw-mode coordinates by undoing the translation and then the
			// scale. For example, translate (80,0), scale (2,2) and mouse (480,300) give
			// (200,150).
			return new Vector2( (mPos.X - dm.Translate.X) / dm.Scale.X, (mPos.Y - dm.Translate.Y) / dm.Scale.Y );
		}

		/// <summary>
		/// Handles touches first, then mouse hover, then keyboard focus.
		/// </summary>
		public override void Update( GameTime gameTime )
		{
			base.Update( gameTime );

			TouchCollection touches = GetTrueTouchState();
			if ( touches.Count > 0 )
			{
				for ( int i = 0; i<touches.Count; i++ )
				{
					TouchLocation touch = touches[i];
					// On press, every clickable button under the touch, invisible ones included,
					// is marked pressed and claimed by that touch id. Overlapping buttons are all
					// claimed.
					if ( touch.State == TouchLocationState.Pressed )
					{
						for ( int j = 0; j<DrawMode.Buttons.Length; j++ )
						{
							if ( DrawMode.Buttons[j].Contains( touch.Position ) )
							{
								GameButtonState buttonState = GetButtonState( j );
								if ( buttonState == GameButtonState.ClickableNormal || buttonState == GameButtonState.ClickableGrey || 
										buttonState == GameButtonState.ClickableHighlighted || buttonState == GameButtonState.ClickableInvisible )
								{
									if ( DrawMode.Buttons[j].Sound != null )
									{
										game.SoundsEngine.PlaySoundEffect( DrawMode.Buttons[j].Sound );
									}
									buttonSelected[j] = true;
									buttonTouchId[j] = touch.Id;
								}
							}
						}
					}
					else if ( touch.State == TouchLocationState.Moved )
					{
						for ( int j = 0; j<DrawMode.Buttons.Length; j++ )
						{
							if ( buttonTouchId[j] == touch.Id )
							{
								// Dragging out of a button unpresses it but keeps the claim, so
								// dragging back in presses it again.
								buttonSelected[j] = DrawMode.Buttons[j].Contains( touch.Position );
								break;
							}
						}
					}
					else if ( touch.State == TouchLocationState.Released )
					{
						for ( int j = 0; j<DrawMode.Buttons.Length; j++ )
						{
							if ( buttonTouchId[j] == touch.Id )
							{
								GameButtonState buttonState = GetButtonState( j );
								// Fires only if the touch was still inside the button on release
								// and the button is still clickable. The claim is dropped either
								// way.
								if ( buttonSelected[j] )
								{
									if ( buttonState == GameButtonState.ClickableNormal || buttonState == GameButtonState.ClickableGrey || 
											buttonState == GameButtonState.ClickableHighlighted || buttonState == GameButtonState.ClickableInvisible )
									{
										ButtonSelected( j );
									}
								}
								buttonSelected[j] = false;
								buttonTouchId[j] = -1;
								break;
							}
						}
					}
				}
			}
			else
			{
				// With no touches at all, every press and claim is cleared.
				for ( int j = 0; j<DrawMode.Buttons.Length; j++ )
				{
					buttonSelected[j] = false;
					buttonTouchId[j] = -1;
				}
			}

			Vector2 mouseVec = GetTrueMouseVector();
			for ( int j = 0; j < DrawMode.Buttons.Length; j++ )
			{
				// Hover follows the mouse in draw-mode coordinates, whether or not a touch is
				// active.
				buttonHover[j] = DrawMode.Buttons[j].Contains( mouseVec );
			}

			if ( keyboardButtonsEnabled )
			{
				int buttons = DrawMode.Buttons.Length;
				if ( curKeyboardButton == -1 )
				{
					// The first navigation key only places focus on the first clickable button; it
					// neither moves focus nor fires anything. If no button is clickable, focus
					// ends on the last button; with zero buttons it stays -1.
					if ( game.IsKeyPressed( Keys.Left ) || game.IsKeyPressed( Keys.Right ) || 
							game.IsKeyPressed( Keys.Up ) || game.IsKeyPressed( Keys.Down ) || 
							game.IsKeyPressed( Keys.Space ) || game.IsKeyPressed( Keys.Enter ) || game.IsKeyPressed(Keys.Tab) )
					{
						for ( int i = 0; i < buttons; i++ )
						{
							curKeyboardButton = i;
							GameButtonState buttonState = GetButtonState( curKeyboardButton );
							if ( buttonState == GameButtonState.ClickableNormal || buttonState == GameButtonState.ClickableGrey || 
							     buttonState == GameButtonState.ClickableHighlighted )
							{
								break;
							}
						}
						return;
					}
				}
				else
				{
					// Because && binds tighter than ||, this means Left, Up, or Shift+Tab.
					// Shift+Tab is caught here before the plain Tab case below.
					if ( game.IsKeyPressed( Keys.Left ) || game.IsKeyPressed( Keys.Up ) ||
						 game.IsKeyPressed(Keys.Tab) && (game.IsKeyDown(Keys.LeftShift) || game.IsKeyDown(Keys.RightShift) ) )
					{
						for ( int i = 0; i < buttons; i++ )
						{
							// Adding buttons before subtracting keeps the modulo non-negative:
							// from 0 of 4 this gives (0+4-1)%4 = 3. After a full cycle with
							// nothing clickable, focus returns to where it started.
							curKeyboardButton = ( curKeyboardButton + buttons - 1) % buttons;
							GameButtonState buttonState = GetButtonState( curKeyboardButton );
							if ( buttonState == GameButtonState.ClickableNormal || buttonState == GameButtonState.ClickableGrey || 
							     buttonState == GameButtonState.ClickableHighlighted )
							{
								break;
							}
						}
						return;
					}
					else if ( game.IsKeyPressed( Keys.Right ) || game.IsKeyPressed( Keys.Down) || game.IsKeyPressed(Keys.Tab) )
					{
						for ( int i = 0; i < buttons; i++ )
						{
							// Wraps forward, so from index 3 of 4 focus goes to 0.
							curKeyboardButton = ( curKeyboardButton + 1) % buttons;
							GameButtonState buttonState = GetButtonState( curKeyboardButton );
							if ( buttonState == GameButtonState.ClickableNormal || buttonState == GameButtonState.ClickableGrey || 
							     buttonState == GameButtonState.ClickableHighlighted )
							{
								break;
							}
						}
						return;
					}
					else if ( game.IsKeyPressed( Keys.Space ) || game.IsKeyPressed( Keys.Enter ) )
					{
						// Fires the focused button only while it is clickable, as a touch does.
						GameButtonState buttonState = GetButtonState( curKeyboardButton );
						if ( buttonState == GameButtonState.ClickableNormal || buttonState == GameButtonState.ClickableGrey || 
								buttonState == GameButtonState.ClickableHighlighted || buttonState == GameButtonState.ClickableInvisible )
						{
							ButtonSelected( curKeyboardButton );
						}
						return;
					}
				}
			}
			else
			{
				// Turning keyboard buttons off drops focus every frame.
				curKeyboardButton = -1;
			}

		}
	}

}
