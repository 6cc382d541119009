/*
 * Tests the ad popup and the cross-promotion dialog end to end. Each test sets what WombatPopupLib
 * will offer, builds the dialog on the game's thread and hangs it under the main menu as a screen
 * would. It then presses buttons through ButtonSelected. Results are checked three ways: the
 * console text captured while the step runs, the dialog's Visible flag, and single pixels read
 * back from a render target. Dispose empties CrossPromos and pops out whatever child the main menu
 * still has, so the next test starts from a bare menu.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Salad;
using Wombat;
using WombatUIHelpers;
using Xunit;

namespace GinRummy.Tests
{
	public class AdPopupTests : IDisposable
	{
		/// <summary>
		/// Yes and No index the popup's buttons, while Left, Right and AdButton index the
		/// cross-promotion dialog's buttons. Yes and Right both being 1 works because each dialog
		/// numbers its own buttons.
		/// </summary>
		const int Yes = 1, No = 2, Left = 0, Right = 1, AdButton = 3;

		[Fact]
		public void PopupShowsTitleSubtitleAndImageAndYesRecordsTheClickAndOpensThePromotedPage()
		{
			var dialog = ShowPopup();
			App.Run(() =>
			{
				Assert.True(dialog.Visible);
				Assert.Equal(("Our new game", "Play it now?"), (dialog.TextTitle, dialog.TextSubtitle));
				// The offered image is a solid magenta PNG, so a point inside the drawn image must
				// read exactly magenta.
				Assert.Equal(Color.Magenta, PixelAt(dialog, 467, 459));
			});

			// Output wraps Run so that what the step prints on the game's thread is captured
			// before Output restores the console.
			var log = App.Output(() => App.Run(() => dialog.ButtonSelected(Yes)));

			// The click report carries the popup's market id and its id, 7.
			Assert.Contains("I/SaladAnalytics: Popups Click com.example.cards 7", log);
			Assert.Contains("StartActivity Intent { act=android.intent.action.VIEW dat=market://details?id=com.example.cards", log);
			Assert.False(App.Run(() => dialog.Visible));
		}

		[Fact]
		public void NoDismissesThePopupWithoutAClick()
		{
			var dialog = ShowPopup();

			var log = App.Output(() => App.Run(() => dialog.ButtonSelected(No)));

			Assert.DoesNotContain("Popups Click", log);
			Assert.DoesNotContain("StartActivity", log);
			// Both halves matter: the popup itself is hidden, and no other child of the main menu
			// took its place.
			Assert.False(App.Run(() => dialog.Visible || App.Game["mainMenu"].ActiveChild != null));

			// A later popup whose image does not decode is not shown with the earlier image.
			log = App.Output(() => App.Run(() =>
			{
				// Three bytes decode as no image, so the dialog must report the image as unusable
				// rather than reuse the magenta one.
				WombatPopupLib.Offered = new PopupResult { id = 8, marketId = "com.example.other", imageBytes = new byte[] { 1, 2, 3 } };
				dialog.CheckIfPopupShouldBeShown(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1)));
			}));
			Assert.Contains("Popup image unusable: 8", log);
			Assert.DoesNotContain("Popups Impressions", log);
			Assert.False(App.Run(() => dialog.Visible || App.Game["mainMenu"].ActiveChild != null));
		}

		[Fact]
		public void CrossPromotionPagesThroughThePromotionsWithTheArrowsOpensTheSelectedOneWithTheAdButtonAndClosesWithBack()
		{
			// The PNGs are built inside Run because Png needs the game's GraphicsDevice. The
			// resulting promotions get ids 0 to 2 and market ids promo0 to promo2.
			WombatPopupLib.CrossPromos.AddRange(App.Run(() => new[] { Color.Red, Color.Green, Color.Blue }.Select((c, i) => new PopupResult { id = i, marketId = "com.example.promo" + i, imageBytes = Png(c) }).ToArray()));
			var dialog = App.Run(() =>
			{
				var d = new AdCrossPromoDialogUI(App.Game);
				Register(d);
				// Unlike the popup, this dialog needs no check call: fading it in shows it with
				// the promotions already listed.
				d.ChildFadeIn();
				return d;
			});

			int Selected() => App.Run(() => dialog.GetSelectionState().currentSelectedIndex);
			Assert.Equal(3, App.Run(() => dialog.GetSelectionState().numItems));
			Assert.Equal(0, Selected());
			App.Run(() => dialog.ButtonSelected(Right));
			Assert.Equal(1, Selected());
			var log = App.Output(() => App.Run(() => dialog.ButtonSelected(AdButton)));
			Assert.Contains("I/SaladAnalytics: Popups Click com.example.promo1 1", log);
			Assert.Contains("StartActivity Intent { act=android.intent.action.VIEW dat=market://details?id=com.example.promo1", log);
			App.Run(() => dialog.ButtonSelected(Left));
			App.Run(() => dialog.ButtonSelected(Left));
			// Left from 1 gives 0, and Left again wraps to the last index, 2.
			Assert.Equal(2, Selected());
			// The selected promotion's dot (third of three, below the dialog) is drawn white.
			Assert.Equal(Color.White, App.Run(() => PixelAt(dialog, 575, 837)));

			App.Run(() => dialog.OnBackButton());
			Assert.False(App.Run(() => dialog.Visible));
		}

		public void Dispose()
		{
			WombatPopupLib.CrossPromos.Clear();
			// The ?. covers tests that already closed their dialog and left the menu without a
			// child.
			App.Run(() => App.Game["mainMenu"].ActiveChild?.ChildPopOut());
		}

		static AdPopupDialogUI ShowPopup() => App.Run(() =>
		{
			var dialog = new AdPopupDialogUI(App.Game);
			Register(dialog);
			WombatPopupLib.Offered = new PopupResult { id = 7, marketId = "com.example.cards", titleTextData = "{\"text\":\"Our new game\"}", subtitleTextData = "{\"text\":\"Play it now?\"}", imageBytes = Png(Color.Magenta) };
			dialog.CheckIfPopupShouldBeShown(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1)));
			return dialog;
		});

		// What a screen's RegisterChild does: the dialog becomes a child of the main menu.
		static void Register(JalviNoComponent dialog)
		{
			dialog.Initialize();
			dialog.Parent = App.Game["mainMenu"];
		}

		static byte[] Png(Color color)
		{
			// A 4×4 texture filled with one colour gives the popup image bytes that decode to a
			// known colour.
			using var texture = new Texture2D(App.Game.GraphicsDevice, 4, 4);
			texture.SetData(Enumerable.Repeat(color, 16).ToArray());
			var png = new MemoryStream();
			texture.SaveAsPng(png, 4, 4);
			return png.ToArray();
		}

		// Draws the dialog in its own base units and reads one pixel.
		static Color PixelAt(JalviNoComponent dialog, int x, int y)
		{
			var device = App.Game.GraphicsDevice;
			// Sizing the target to the dialog's base width and height makes x and y base units.
			// Resetting the target to null before GetData returns drawing to the back buffer.
			using var target = new RenderTarget2D(device, dialog.DrawMode.BaseWidth, dialog.DrawMode.BaseHeight);
			device.SetRenderTarget(target);
			App.Game.gameBatch.Begin();
			dialog.Draw(new GameTime());
			App.Game.gameBatch.End();
			device.SetRenderTarget(null);
			var pixel = new Color[1];
			// The 1×1 rectangle reads back just the one pixel.
			target.GetData(0, new Rectangle(x, y, 1, 1), pixel, 0, 1);
			return pixel[0];
		}
	}
}
