/*
 * Hosts the game: it sets up the graphics device, keeps named screen components, slides between
 * them and crossfades a background image. Initialize finishes the first asset load, forces a
 * landscape back buffer and paints the loading screen by hand before the game loop starts. Each
 * Update spends up to half a frame on loading, advances the slide and the fade, samples touch,
 * mouse and keyboard, and updates only the deepest active child of each screen. Draw paints the
 * background, then each visible component with its draw-mode transform plus any slide offset, then
 * its chain of active children. SetupDrawMode picks a per-component letterbox and runs on resize
 * and before a screen is shown.
 */
using System;
using System.Resources;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using System.Threading;
using Android.Views;

namespace Salad
{
	public class JalviNo : Microsoft.Xna.Framework.Game
	{
		/// <summary>
		/// These are static, so every new instance overwrites both colors with the values passed to
		/// its constructor.
		/// </summary>
		public static Color MAIN_COLOR = Color.Black;
		public static Color ACCENT_COLOR = Color.White;

		public string GameName;
		public GraphicsUtil Util;

		/// <summary>
		/// A single duration shared by the screen slide, the background crossfade and the easing
		/// curve.
		/// </summary>
		public TimeSpan BaseTransitionTime = TimeSpan.FromMilliseconds(800);

		Dictionary<string,HighScoreManager> ScoreManagers;
		Dictionary<string, JalviNoComponent> ComponentMap;
		GraphicsDeviceManager graphics;
		internal SaladSpriteBatch gameBatch;
		public SaladSounds SoundsEngine;
		/// <summary>
		/// Initialize reads this entry from ComponentMap, so AddLoadingScreenComponent must run
		/// before Initialize or the lookup throws KeyNotFoundException.
		/// </summary>
		private readonly string LOADING_SCREEN = "loadingScreen";

		/// <summary>
		/// TransitionSource is the screen currently shown. It is set first by
		/// AddLoadingScreenComponent and replaced by TransitionDest when a slide ends.
		/// </summary>
		public bool IsTransitioning;
		public TimeSpan TransitionTime;
		public string TransitionSource;
		public string TransitionDest;

		public readonly string DEFAULT_LANGUAGE = "en-US";

		TouchCollection touchCollection;
		/// <summary>
		/// Previous and current states are sampled once per Update, so the edge checks below
		/// compare consecutive frames.
		/// </summary>
		MouseState lastMouseState, mouseState;
		KeyboardState lastKeyboardState, keyboardState;

		string backgroundImage, lastBackgroundImage;
		TimeSpan backgroundTransitionTime;

		ResourceManager resourceManager;

		public JalviNo(string gameName, DisplayOrientation supportedOrientations, Color mainColor, Color accentColor, bool fixedTimeStep = false, TimeSpan? targetTimeStep = null)
		{
			graphics = new GraphicsDeviceManager (this);
			graphics.SupportedOrientations = supportedOrientations;
			graphics.IsFullScreen = true;
			// Full screen at the screen's own size, as on a device: switching the display to the landscape
			// back buffer forced in Initialize fails where the screen has no such mode (a narrow one).
			graphics.HardwareModeSwitch = false;
			IsMouseVisible = true;
			Content.RootDirectory = "Content";
			this.IsFixedTimeStep = fixedTimeStep;
			// Without an explicit step the frame target is 35 ms, and Update budgets asset loading
			// at half of it.
			if (targetTimeStep != null)
				TargetElapsedTime = (TimeSpan)targetTimeStep;
			else
				TargetElapsedTime = TimeSpan.FromMilliseconds (35);

			GameName = gameName;
			MAIN_COLOR = mainColor;
			ACCENT_COLOR = accentColor;
			ScoreManagers = new Dictionary<string, HighScoreManager> ();
			ComponentMap = new Dictionary<string, JalviNoComponent> ();

			SoundsEngine = new SaladSounds(this);
			Components.Add(SoundsEngine);

			Window.ClientSizeChanged += OnResize;

			// GetResourceString reads from this resource set, whose base name is built from the
			// game name.
			resourceManager = new ResourceManager(gameName + ".Resources.AppResources", Assembly.GetExecutingAssembly());
		}

		/// <summary>
		/// Only a Java FileNotFoundException moves on to the next candidate: first the path as
		/// given, then the UI-language folder, then the en-US folder. A miss on the last path, or
		/// any other exception, reaches the caller.
		/// </summary>
		public Stream OpenResolvedResourceStream(string originalPath)
		{
			try
			{
				return TitleContainer.OpenStream (originalPath);
			}
			catch (Java.IO.FileNotFoundException e)
			{
				try
				{
					// get the current language and prefix file path
					// try that language first
					string lang = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
					// English maps to the default folder name, so an English device goes straight
					// to the en-US assets.
					if (lang == "en")
						lang = "en-US";

					// The language folder is put just before the file name, so "a/b.png" becomes
					// "a/fr/b.png" and "b.png" becomes "fr/b.png".
					return TitleContainer.OpenStream (originalPath.Substring(0, originalPath.LastIndexOf('/') + 1) + lang + "/" + originalPath.Substring(originalPath.LastIndexOf('/') + 1));
				}
				catch (Java.IO.FileNotFoundException e2)
				{
					// Use en-US resource if there are no translations available.
					return TitleContainer.OpenStream (originalPath.Substring(0, originalPath.LastIndexOf('/') + 1) + DEFAULT_LANGUAGE + "/" + originalPath.Substring(originalPath.LastIndexOf('/') + 1));
				}
			}
		}

		/// <summary>
		/// When no resource exists, the id itself is returned instead of null, so the caller shows
		/// the key; "menu/play" is looked up as "menu.play".
		/// </summary>
		public string GetResourceString(string id)
		{
			// Resource names use . instead of /
			string ret = resourceManager.GetString (id.Replace ("/", "."));
			if (ret == null)
				return id;
			else
				return ret;
		}

		/// <summary>
		/// Unknown names throw KeyNotFoundException; unlike GetScoreManager, nothing is created on
		/// demand.
		/// </summary>
		public JalviNoComponent this[string name] {
			get {
				return ComponentMap [name];
			}
		}

		/// <summary>
		/// Creates one manager per name on first request and caches it, so later calls with that
		/// name share the instance.
		/// </summary>
		public HighScoreManager GetScoreManager(string name)
		{
			HighScoreManager ret;
			if (!ScoreManagers.TryGetValue (name, out ret)) {
				ret = new HighScoreManager (name);
				ScoreManagers [name] = ret;
			}

			return ret;
		}

		protected override void Initialize()
		{
			Util = new GraphicsUtil (GraphicsDevice);
			gameBatch = new SaladSpriteBatch (GraphicsDevice);

			// Components registered so far are initialized here, before the blocking load loop and
			// the first hand-drawn frame.
			base.Initialize ();

			/* While we still have stuff to do, do it before drawing the loading screen, because we have nothing playing
			 * basically. */
			while (!AssetHelper.DoneFirstLoad)
				AssetHelper.LoadOne ();

			// Get view, bit of an unusual hack.
			View view = Services.GetService<View>();
			var w = view.Width;
			var h = view.Height;
			if (w == 0 || h== 0) {
				// view hasn't actually displayed yet
				// use potentially wrong width
				w = Window.ClientBounds.Width;
				h = Window.ClientBounds.Height;
			}

			// The larger side becomes the width, which forces landscape: a 720x1280 view gives a
			// 1280x720 back buffer.
			graphics.PreferredBackBufferWidth = Math.Max(w, h);
			graphics.PreferredBackBufferHeight = Math.Min(w, h);
			graphics.ApplyChanges ();

			// The game loop has not started, so one frame is drawn and presented directly. The
			// background comes first, then the loading screen with its own draw-mode transform.
			SetupDrawMode (ComponentMap [LOADING_SCREEN]);
			gameBatch.Begin ();
			// A null GameTime is passed; DrawBackground does not read it.
			DrawBackground (null);
			gameBatch.End ();
			gameBatch.Begin ( Microsoft.Xna.Framework.Graphics.SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, ComponentMap [LOADING_SCREEN].DrawMode.Transform);
			ComponentMap [LOADING_SCREEN].Draw (null);
			gameBatch.End ();
			GraphicsDevice.Present ();
		}

		/// <summary>
		/// Marks the loading screen as the current source and makes it visible and enabled. Other
		/// screens keep whatever Visible and Enabled they already have.
		/// </summary>
		protected void AddLoadingScreenComponent(JalviNoComponent component)
		{
			TransitionSource = LOADING_SCREEN;
			AddSaladComponent (LOADING_SCREEN, component);
			component.Visible = component.Enabled = true;
		}

		/// <summary>
		/// The order of these calls sets the order in Components, which is Draw's paint order and
		/// decides the slide direction in Draw.
		/// </summary>
		protected void AddSaladComponent(string name, JalviNoComponent component)
		{
			ComponentMap [name] = component;
			Components.Add (component);
		}

		public void SetBackgroundImage(string background)
		{
			// A crossfade starts when an image is already set and the new one differs. The very
			// first image appears with no fade.
			if (backgroundImage != null && background != backgroundImage) {
				backgroundTransitionTime = BaseTransitionTime;
			}

			lastBackgroundImage = backgroundImage;
			backgroundImage = background;
		}

		/// <summary>
		/// Each child has its own DrawMode, so the whole active-child chain of every visible
		/// component is refitted, not just the top component.
		/// </summary>
		protected void OnResize(object sender, EventArgs e){
			foreach (IGameComponent component in Components) {
				JalviNoComponent gameComponent = component as JalviNoComponent;
				if (gameComponent != null && gameComponent.Visible) {
					SetupDrawMode (gameComponent);

					while (gameComponent.ActiveChild != null) {
						gameComponent = gameComponent.ActiveChild;
						SetupDrawMode (gameComponent);
					}
				}
			}
		}

		/// <summary>
		/// Cubic ease-out of the slide progress: at 400 ms of 800, 1 - 0.5³ = 0.875. Nothing clamps
		/// it, but Update ends the transition once the time reaches the base duration.
		/// </summary>
		public double GetEasedTransitionFrame()
		{
			return 1 - Math.Pow(1 - (TransitionTime.TotalSeconds / BaseTransitionTime.TotalSeconds), 3);
		}

		public virtual void StartTransition(string dest)
		{	
			// An unknown destination throws even while a slide is running; a valid request during
			// a slide is silently ignored.
			if (!ComponentMap.ContainsKey (dest))
				throw new Exception ("Unknown Transition Targets");

			if (IsTransitioning)
				return;

			TransitionTime = TimeSpan.Zero;
			IsTransitioning = true;
			TransitionDest = dest;
			ComponentMap [TransitionDest].DemandAllAssets ();
			SetupDrawMode (ComponentMap [TransitionDest]); //must do before setting visibility or there will be a 1 frame graph issue
			ComponentMap [TransitionDest].Visible = true;
			// The source stops updating at once, but the destination is only enabled by Update
			// when the slide completes, so neither screen takes input mid-slide.
			ComponentMap [TransitionSource].Enabled = false;

		}

		/// <summary>
		/// Fits every draw mode to the window, letterboxed and centered, then keeps the one whose
		/// aspect ratio is closest. For a 1280x720 window and an 800x480 mode, 800 scaled by 1.6
		/// gives 768 &gt; 720, so scale = 720/480 = 1.5, width 1200, and X translate = 80/2 = 40.
		/// Its ratio score is |1.778 - 1.667| ≈ 0.111.
		/// </summary>
		public void SetupDrawMode(JalviNoComponent component)
		{
			int screenWidth = Window.ClientBounds.Width;
			int screenHeight = Window.ClientBounds.Height;

			DrawMode chosen = null;
			float minDiff= 0;

			/* Matching affine transformation problem - find an affine transformation that restores the image dimensions
			 * but tries to mostly 'maintain' the resoluiton of the original image. Choose the one with the dimensions
			 * that best fit the screen ratio.
			 * 
			 * (http://en.wikipedia.org/wiki/Affine_transformation) */

			for (int i = 0; i < component.AllDrawModes.Count; ++i) {		
				DrawMode mode = component.AllDrawModes[i];
				if (((float)screenWidth / (float)mode.BaseWidth) * mode.BaseHeight > screenHeight) {
					// need to scale by height
					mode.Scale.X = mode.Scale.Y = (float)screenHeight / (float)mode.BaseHeight;

					float excessX = screenWidth - mode.Scale.X * mode.BaseWidth;

					mode.Translate.X = excessX / 2;
					mode.Translate.Y = 0;
				}
				else {
					// need to scale by width
					mode.Scale.X = mode.Scale.Y = (float)screenWidth / (float)mode.BaseWidth;

					float excessY = screenHeight - mode.Scale.Y * mode.BaseHeight;
					mode.Translate.Y = excessY / 2;
					mode.Translate.X = 0;
				}

				// performance on keeping ratio, where closer to 0 is closer (so we want to minimize this)
				float screenRatio = (float)screenWidth / (float)screenHeight;
				float modeRatio = (float)mode.BaseWidth / (float)mode.BaseHeight;
				float ratioScore = Math.Abs (screenRatio - modeRatio);

				// A strict comparison means that on a tie the earlier mode in the list wins.
				if (chosen == null || ratioScore < minDiff) {
					chosen = mode;
					minDiff = ratioScore;
				}


			}

			// we can assume chosen is not null because the minimum number of DrawModes
			// we need is 1
			component.DrawMode = chosen;
			// The component is told to resize only after its new DrawMode is assigned, so it can
			// read the fresh scale and translation.
			component.OnResize ();
		}

		protected override void Update(GameTime gameTime){
			if (!AssetHelper.Loaded) {
				DateTime start = DateTime.Now;
				// Loading stops when LoadOne returns true or half the target step has passed
				// (about 17.5 ms at the default 35 ms).
				while (!AssetHelper.LoadOne ()){
					if (DateTime.Now - start > TimeSpan.FromTicks (TargetElapsedTime.Ticks / 2))
						break;
				}
			}

			if(IsTransitioning){
				TransitionTime += gameTime.ElapsedGameTime;

				// On completion the old screen is hidden, the new one enabled, and the destination
				// becomes the source for the next StartTransition.
				if (TransitionTime >= BaseTransitionTime) {
					ComponentMap [TransitionSource].Visible = false;
					ComponentMap [TransitionDest].Enabled = true;
					IsTransitioning = false;
					TransitionSource = TransitionDest;
				}
			}

			// The fade counts down and is clamped at zero, which DrawBackground reads as no
			// crossfade in progress.
			if (backgroundTransitionTime != TimeSpan.Zero) {
				backgroundTransitionTime -= gameTime.ElapsedGameTime;
				if (backgroundTransitionTime < TimeSpan.Zero) {
					backgroundTransitionTime = TimeSpan.Zero;
				}
			}

			touchCollection = TouchPanel.GetState ();
			lastMouseState = mouseState;
			mouseState = Mouse.GetState ();
			lastKeyboardState = keyboardState;
			keyboardState = Keyboard.GetState ();

			// The keyboard keys count only on the frame they go down; the gamepad Back button is
			// read as a held state.
			bool backButton = GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed ||
				IsKeyPressed (Keys.Back) ||
				IsKeyPressed (Keys.Escape);

			for (int i = 0; i < Components.Count; ++i)
			{
				GameComponent component = (GameComponent)Components [i];
				JalviNoComponent saladComponent = component as JalviNoComponent;
				if (saladComponent == null) {
					if (component.Enabled)
						component.Update (gameTime);
				} else {
					bool transitionChildren = false;
					// Only the deepest active child is updated and gets the back button; a parent
					// with an active child is not updated itself.
					while (saladComponent.ActiveChild != null) {
						saladComponent = saladComponent.ActiveChild;
						transitionChildren = true;
					}

					if (saladComponent.Enabled) {
						// Child transitions advance only when the loop actually descended into a
						// child.
						if (transitionChildren)
							saladComponent.UpdateChildTransitions (gameTime);


						if (backButton)
							saladComponent.OnBackButton ();
						

						saladComponent.Update (gameTime);
					}
				}
			}
		}

		/// <summary>
		/// True only on the first frame the key is down, from the two states sampled in Update.
		/// </summary>
		public bool IsKeyPressed(Keys key)
		{
			return keyboardState.IsKeyDown (key) && !lastKeyboardState.IsKeyDown (key);
		}

		public bool IsKeyJustReleased(Keys key)
		{
			return !keyboardState.IsKeyDown (key) && lastKeyboardState.IsKeyDown (key);
		}

		public bool IsKeyDown(Keys key)
		{
			return keyboardState.IsKeyDown (key);
		}

		/// <summary>
		/// Wheel movement since the previous Update.
		/// </summary>
		public int GetScrollWheelDelta() {
			return mouseState.ScrollWheelValue - lastMouseState.ScrollWheelValue;
		}

		/// <summary>
		/// Maps screen positions back into the draw mode's base coordinates by undoing translate
		/// then scale: a touch at (100, 50) with translate (40, 0) and scale 1.5 becomes (40,
		/// 33.3). Previous positions are mapped only when they exist.
		/// </summary>
		public TouchCollection GetRawTouchState(DrawMode drawMode){
			List<TouchLocation> locations = new List<TouchLocation> ();

			for (int i = 0; i < (int)touchCollection.Count; ++i) {
				TouchLocation tl = touchCollection [i];
				TouchLocation prev;
				bool hasPrev = tl.TryGetPreviousLocation (out prev);

				Vector2 tlPos = new Vector2 ((tl.Position.X - drawMode.Translate.X)/drawMode.Scale.X, (tl.Position.Y - drawMode.Translate.Y)/drawMode.Scale.Y);
				Vector2 prevPos = prev.Position;
				if (hasPrev)
					prevPos = new Vector2 ((prevPos.X - drawMode.Translate.X)/drawMode.Scale.X, (prevPos.Y - drawMode.Translate.Y)/drawMode.Scale.Y);

				locations.Add (new TouchLocation (
					tl.Id, 
					tl.State, 
					tlPos,
					hasPrev ? prev.State : TouchLocationState.Invalid,
					hasPrev ? prevPos : Vector2.Zero
				)// TouchLocation ()
				              );// Add()
			} // foreach

			/* Try mouse state as a primary finger with id max. Might not work, but nothing I can do */
			TouchLocationState state = TouchLocationState.Invalid;
			// The left mouse button becomes a touch with id int.MaxValue. Press and release edges
			// and held movement map to the touch states, and with no button involved nothing is
			// added.
			if (lastMouseState.LeftButton == ButtonState.Released && mouseState.LeftButton == ButtonState.Pressed)
				state = TouchLocationState.Pressed;
			else if (lastMouseState.LeftButton == ButtonState.Pressed && mouseState.LeftButton == ButtonState.Pressed)
				state = TouchLocationState.Moved;
			else if (lastMouseState.LeftButton == ButtonState.Pressed && mouseState.LeftButton == ButtonState.Released)
				state = TouchLocationState.Released;

			if (state != TouchLocationState.Invalid)
				locations.Add (new TouchLocation (
					int.MaxValue,
					state,
					new Vector2((mouseState.X - drawMode.Translate.X)/drawMode.Scale.X, (mouseState.Y - drawMode.Translate.Y)/drawMode.Scale.Y),
					TouchLocationState.Moved,
					new Vector2((lastMouseState.X - drawMode.Translate.X)/drawMode.Scale.X, (lastMouseState.Y - drawMode.Translate.Y)/drawMode.Scale.Y)));		
			return new TouchCollection (locations.ToArray());
		}

		/// <summary>
		/// Picks the larger of the two fit scales so the texture covers the whole window and
		/// overflows one axis: a 1024x1024 texture in 1280x720 gets 1.25, and its height is cropped
		/// around the center.
		/// </summary>
		public float GetBackgroundScale(Texture2D tex, float screenWidth, float screenHeight) {

			float scale = 1;
			if ((float)screenWidth / tex.Width * tex.Height > screenHeight) {
				scale = (float)screenWidth / tex.Width;
			} else {
				scale = (float)screenHeight / tex.Height;
			}

			return scale;
		}

		public virtual void DrawBackground (GameTime gameTime) {
			float width = Window.ClientBounds.Width;
			float height = Window.ClientBounds.Height;
			Vector2 center = new Vector2 (width, height) / 2;
			// During a fade the old image is drawn opaque and the new one on top with alpha rising
			// from 0 to 1, the elapsed share of BaseTransitionTime.
			if (lastBackgroundImage != null && backgroundTransitionTime != TimeSpan.Zero) {
				float value = 1 - (float)(backgroundTransitionTime.TotalSeconds / BaseTransitionTime.TotalSeconds);
				Texture2D last = AssetHelper.GetTexture(lastBackgroundImage);
				gameBatch.Draw(last, center, null, Color.White, 0, new Vector2(last.Width, last.Height) / 2, GetBackgroundScale(last, width, height), SpriteEffects.None, 0);
				Texture2D next = AssetHelper.GetTexture(backgroundImage);
				gameBatch.Draw(next, center, null, Color.White * value, 0, new Vector2(next.Width, next.Height) / 2, GetBackgroundScale(next, width, height), SpriteEffects.None, 0);
			} else {
				if (backgroundImage != null)
				{
					Texture2D background = AssetHelper.GetTexture (backgroundImage);
					gameBatch.Draw (background, center, null, Color.White, 0, new Vector2 (background.Width, background.Height) / 2, GetBackgroundScale(background, width, height), SpriteEffects.None, 0);
				}
			}
		}

		protected override void Draw(GameTime gameTime){
			GraphicsDevice.Clear (Color.Black);
			gameBatch.Begin ();

			DrawBackground (gameTime);

			for (int i = 0; i < Components.Count; ++i) // Get component; check if drawable
			{
				// Get drawable component
				IGameComponent component = Components [i];
				DrawableGameComponent drawable = component as DrawableGameComponent;
				DrawMode drawMode = null;
				if (drawable is JalviNoComponent)
					drawMode = ((JalviNoComponent)drawable).DrawMode;

				if (drawable != null && drawable.Visible)
				{
					// TransitionTransform is reset to identity each frame and set again only while
					// a slide runs.
					Matrix transform = Matrix.Identity;
					if (drawMode != null) {
						drawMode.TransitionTransform = Matrix.Identity;
						transform = drawMode.Transform;
					}
					Vector2 offset = Vector2.Zero;
					// If we are transitioning, get the transition target transform
					if (IsTransitioning)
					{
						int dest = Components.IndexOf (ComponentMap[TransitionDest]);
						int source = Components.IndexOf (ComponentMap[TransitionSource]);

						// transitioning to the left
						if(component == ComponentMap[TransitionDest]){
							// A destination later in Components enters from the right, otherwise
							// from the left, and the source leaves the opposite way. Halfway, with
							// eased 0.875 and width 1280, the destination is at 160 and the source
							// at -1120.
							if(dest > source)
								offset.X = Window.ClientBounds.Width + Window.ClientBounds.Width * (-(float)(1 - Math.Pow(1 - (TransitionTime.TotalSeconds / BaseTransitionTime.TotalSeconds), 3)));
							else
								offset.X = -Window.ClientBounds.Width + Window.ClientBounds.Width * (float)(1 - Math.Pow(1 - (TransitionTime.TotalSeconds / BaseTransitionTime.TotalSeconds), 3));
						}
						else if(component == ComponentMap[TransitionSource]){
							if(dest > source)
								offset.X = Window.ClientBounds.Width * (-(float)(1 - Math.Pow(1 - (TransitionTime.TotalSeconds / BaseTransitionTime.TotalSeconds), 3)));
							else
								offset.X = Window.ClientBounds.Width * (float)(1 - Math.Pow(1 - (TransitionTime.TotalSeconds / BaseTransitionTime.TotalSeconds), 3));
						}

						Matrix offsetMatrix = Matrix.CreateTranslation (offset.X, offset.Y, 0);
						if (drawMode != null)
							drawMode.TransitionTransform = offsetMatrix;
						transform *= offsetMatrix;
					}

					// The component draws inside the batch begun above, with its transform pushed
					// through the batch context and restored afterwards.
					gameBatch.SaveContext();
					gameBatch.MatrixContext (transform);
					drawable.Draw (gameTime);
					gameBatch.RestoreContext();

					if (drawable is JalviNoComponent) {
						JalviNoComponent base_sgc = drawable as JalviNoComponent;

						// Children are drawn after their parent with only their own draw-mode
						// transform, not the slide offset. While a child fades, an 85% black
						// overlay scaled by its transition value dims what lies beneath.
						while (base_sgc.ActiveChild != null) {
							base_sgc = base_sgc.ActiveChild;
							if (base_sgc.transitionMode == TransitionMode.FadingOut ||
								base_sgc.transitionMode == TransitionMode.FadingIn ||
								base_sgc.transitionMode == TransitionMode.FadedIn)
								Util.DrawRectangle (gameBatch, new Rectangle (0, 0, Window.ClientBounds.Width, Window.ClientBounds.Height), new Color (0, 0, 0, 0.85f) * base_sgc.GetChildTransitionValue ());

							gameBatch.SaveContext ();
							gameBatch.MatrixContext (base_sgc.DrawMode.Transform);
							base_sgc.Draw (gameTime);
							gameBatch.RestoreContext ();
						}
					}

				}
			}

			// A single Begin and End pair surrounds the whole frame, background and components
			// alike.
			gameBatch.End (); 

		}
	}
}
