/*
 * Moves a slider thumb along one axis, following a touch and held within a track of BoundValue
 * pixels centred on the button's Center. While the slider is selected, Update turns the first
 * touch into an offset from Center and places the thumb there. GetPercent maps the thumb position
 * to a fraction measured from the start of the track. SetValue and SetPercentValue do the reverse,
 * and GetValue scales the fraction to a whole number in a range. Orientation chooses whether X or
 * Y is used.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace GinRummy.View.UI {
	public class SliderButton : Salad.GameButton {
		public int BoundValue;
		Vector2 currentSliderPos;
		/// <summary>
		/// Kept between frames, so after the touch is released the thumb stays where it was last
		/// dragged.
		/// </summary>
		Vector2 currentOffset;
		public Orientation Orientation;

		public string SliderTex = "";
		public SliderButton (Vector2 position, string buttonTex, string caption = null, string font = null, Color? captionColor = null, bool captionMultiline = false, string sound = "sounds/button", float scale = 1.0f, int groupID = -1, Rectangle? textRectangle = null, int boundValue = 0, string sliderTex = null) : base(position, buttonTex, caption, font, captionColor, captionMultiline, sound, scale, groupID, textRectangle)
		{
			BoundValue = boundValue;
			SliderTex = sliderTex;
			// The thumb starts at Center, which is half way along the track.
			currentSliderPos = Center;
		}

		public void Update(TouchCollection touches, bool isSelected)
		{
			if (isSelected) {
				if (touches.Count > 0) {
					TouchLocation touch = touches [0];
					if (touch.State == TouchLocationState.Pressed || touch.State == TouchLocationState.Moved) {
						// Only pressed or moved touches change the offset. A released touch leaves
						// the last offset in place.
						currentOffset = touch.Position - Center;
					}
				}
				if (Orientation == Orientation.Horizontal) {
					currentSliderPos = Center + new Vector2 (currentOffset.X, 0);
					// For example, with Center.X 400 and BoundValue 200, the thumb is held between
					// 300 and 500.
					currentSliderPos.X = MathHelper.Clamp (currentSliderPos.X, Center.X - BoundValue / 2f, Center.X + BoundValue / 2f);
				} else {
					currentSliderPos = Center + new Vector2 (0, currentOffset.Y);
					currentSliderPos.Y = MathHelper.Clamp (currentSliderPos.Y, Center.Y - BoundValue / 2f, Center.Y + BoundValue / 2f);
				}

			}
		}

		public void Draw(Salad.SaladSpriteBatch batch) {
			batch.DrawAssetCentered (Salad.AssetHelper.GetTexture(SliderTex), currentSliderPos, Color.White);
		}

		public float GetPercent() {
			if (Orientation == Orientation.Horizontal) {
				float minPos = Center.X - BoundValue / 2f;
				float maxPos = Center.X + BoundValue / 2f;

				// With BoundValue 0 this is 0/0 and gives NaN.
				return (currentSliderPos.X - minPos) / (maxPos - minPos);
			} else {
				float minPos = Center.Y - BoundValue / 2f;
				float maxPos = Center.Y + BoundValue / 2f;

				return (currentSliderPos.Y - minPos) / (maxPos - minPos);
			}
		}

		public void SetValue(int min, int max, int value) {
			if (Orientation == Orientation.Horizontal) {
				// The value is not clamped, so a value outside min to max puts the thumb past the
				// ends of the track.
				float percent = (float)(value - min) / (max - min);
				float minPos = Center.X - BoundValue / 2f;
				float maxPos = Center.X + BoundValue / 2f;
				float dif = percent * (maxPos - minPos);
				currentSliderPos.X = minPos + dif;
			} else {
				float percent = (float)(value - min) / (max - min);
				float minPos = Center.Y - BoundValue / 2f;
				float maxPos = Center.Y + BoundValue / 2f;
				float dif = percent * (maxPos - minPos);
				currentSliderPos.Y = minPos + dif;
			}
		}

		public int GetValue(int min, int max) {
			int range = max - min;
			// The cast truncates. With min 0, max 10 and a percent of 0.35, the result is 3, and a
			// percent of 1 gives max.
			return (int)(min + range * GetPercent());
		}

		/// <summary>
		/// The ratio is not clamped either, so values below 0 or above 1 put the thumb outside the
		/// track.
		/// </summary>
		public void SetPercentValue(float ratio) {
			if (Orientation == Orientation.Horizontal) {
				float minPos = Center.X - BoundValue / 2f;
				float maxPos = Center.X + BoundValue / 2f;
				float dif = ratio * (maxPos - minPos);
				currentSliderPos.X = minPos + dif;
			} else {
				float minPos = Center.Y - BoundValue / 2f;
				float maxPos = Center.Y + BoundValue / 2f;
				float dif = ratio * (maxPos - minPos);
				currentSliderPos.Y = minPos + dif;
			}
		}
	}
}
