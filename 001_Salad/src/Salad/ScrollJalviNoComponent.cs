/*
 * Adds touch-drag, mouse-wheel and momentum scrolling over one registered rectangle to a JalviNo
 * component. Subclasses call RegisterScrollRect and SetMaxScrollOffset, read GetScrollOffset when
 * drawing, and may call DrawScrollBar. Update follows one owning touch and feeds the offset and a
 * smoothed velocity. updateScrollInfo then coasts, clamps and springs the offset back into range.
 * The offset can overshoot either end by up to 100 before it is pulled back, and a visibility
 * change resets offset and velocity.
 */
using System;
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Graphics;

using Microsoft.Xna.Framework.Input.Touch;

namespace Salad {
    public class ScrollJalviNoComponent : JalviNoComponent {
        protected const float SCROLL_SPRING = 1 / 4f;
        protected const float SCROLL_VEL_DECAY = 95 / 100f;
        protected const float VELOCITY_FILTER = 1 / 2f;
        /// <summary>
        /// The offset is clamped to [-100, maxScrollOffset + 100]. MIN_SCROLL_BAR_HEIGHT also
        /// reserves space at the ends of the bar's track.
        /// </summary>
        protected const int MIN_SCROLL = -100;
        protected const int MIN_SCROLL_BAR_HEIGHT = 60;
        protected const int SCROLL_BAR_WIDTH = 10;
        protected Rectangle scrollerRect;
        protected int scrollTouchId;
        protected Vector2 scrollLastTouchPos;
        protected bool isScrolling;
        protected bool isVerticalScroll;
        protected float scrollOffset;
        protected float maxScrollOffset;
        protected float scrollVel;
        protected float scrollMoved;
        /// <summary>
        /// Holds the scroll bar thumb length in pixels; updateScrollInfo computes it and
        /// DrawScrollBar reads it.
        /// </summary>
        protected float scrollBarDrawIndex;
        
        public ScrollJalviNoComponent (JalviNo game) : base(game){}
        
        protected void RegisterScrollRect (Rectangle rect, bool isVertical)
        {
            this.scrollerRect = rect;
            this.isVerticalScroll = isVertical;
        }
        
        protected void SetMaxScrollOffset (int maxScrollOffset)
        {
            this.maxScrollOffset = maxScrollOffset;
        }
        
        protected float GetScrollOffset ()
        {
            return scrollOffset;
        }

        protected override void OnVisibleChanged(object sender, System.EventArgs args)
        {
            base.OnVisibleChanged (sender, args);
            scrollOffset = scrollVel = 0;
            // -1 means no touch owns the scroll.
            scrollTouchId = -1;
        }

        public override void Update (GameTime gameTime)
        {
            TouchCollection touches = GetTrueTouchState();
            if (touches.Count > 0) {
                for (int i = 0; i < touches.Count; i++) {
                    TouchLocation touch = touches [i];
                    // A press inside the rectangle claims the scroll, even from another finger,
                    // and stops any coasting.
                    if (touch.State == TouchLocationState.Pressed) {
                        if (scrollerRect.Contains ((int)touch.Position.X, (int)touch.Position.Y)) {
                            scrollTouchId = touch.Id;
                            isScrolling = true;
                            scrollMoved = 0;
                            scrollVel = 0;
                            scrollLastTouchPos = touch.Position;
                        }
                    }
                    else if (touch.State == TouchLocationState.Moved) {
                        if (isScrolling && touch.Id == scrollTouchId) {
                            // diff is positive when the finger moves up or left, which raises the
                            // offset.
                            float diff = isVerticalScroll ? scrollLastTouchPos.Y - touch.Position.Y : scrollLastTouchPos.X - touch.Position.X;
                            // Low-pass filter that moves the velocity halfway toward the
                            // instantaneous speed. A 10 px drag in a 1/60 s frame is 600 px/s, so
                            // from rest the velocity becomes 300.
                            scrollVel += VELOCITY_FILTER * ((diff / (float)gameTime.ElapsedGameTime.TotalSeconds) - scrollVel);
                            scrollOffset += diff;
                            scrollMoved += diff;
                            scrollLastTouchPos = touch.Position;
                        }
                    }
                    else if (touch.State == TouchLocationState.Released) {
                        if (touch.Id == scrollTouchId) {
                            isScrolling = false;
                            scrollTouchId = -1;
                        }
                    }
                }
            } 
            else {
                // With no touches at all the scroll is released, so a missed Released event cannot
                // leave it held.
                isScrolling = false;
                scrollTouchId = -1;
            }

            // The wheel delta is subtracted, so a positive delta lowers the offset.
            scrollOffset -= game.GetScrollWheelDelta();

            updateScrollInfo (gameTime);

            base.Update (gameTime);
        }
        
        protected void updateScrollInfo (GameTime gameTime) {
            if (!isScrolling) {
                // Once released, the offset coasts on the velocity, which loses 5% each frame.
                scrollOffset += scrollVel * (float)gameTime.ElapsedGameTime.TotalSeconds;
                scrollVel *= SCROLL_VEL_DECAY;
            }

            if (scrollOffset < MIN_SCROLL)
                scrollOffset = MIN_SCROLL;
            if (scrollOffset > maxScrollOffset - MIN_SCROLL)
                scrollOffset = maxScrollOffset - MIN_SCROLL;

            // Past an end, the spring replaces the velocity so that a quarter of the overshoot is
            // removed per frame: at 60 fps an offset of -40 gets 600 px/s and moves to -30.
            if (scrollOffset < 0) {
                scrollVel = -(SCROLL_SPRING / (float)gameTime.ElapsedGameTime.TotalSeconds) * scrollOffset;
            }
            else if (scrollOffset > maxScrollOffset) {
                scrollVel = -(SCROLL_SPRING / (float)gameTime.ElapsedGameTime.TotalSeconds) * (scrollOffset - maxScrollOffset);
            }

            // Thumb length is the visible share of the content, kept between 20% and 100%, times
            // the track less 120 px. Height 400 and max 1200 give 400/1600 = 0.25, and 0.25 × 280
            // = 70.
            if (isVerticalScroll)
                scrollBarDrawIndex = MathHelper.Clamp (scrollerRect.Height / (maxScrollOffset + scrollerRect.Height), 0.2f, 1) * (scrollerRect.Height - 2 * MIN_SCROLL_BAR_HEIGHT);
            else
                scrollBarDrawIndex = MathHelper.Clamp (scrollerRect.Width / (maxScrollOffset + scrollerRect.Width), 0.2f, 1) * (scrollerRect.Width - 2 * MIN_SCROLL_BAR_HEIGHT);

        }
        
        /// <summary>
        /// Thumb position uses the offset clamped to [0, max], so the thumb stays still during
        /// overshoot, and Math.Max(1, …) avoids dividing by zero when max is 0. With the numbers
        /// above and an offset of 600, the vertical thumb's top is Y + 10 + 0.5 × (400 − 70 − 20) =
        /// Y + 165.
        /// </summary>
        protected void DrawScrollBar (Color color) {
            if (isVerticalScroll)
                game.Util.DrawRectangle (batch, new Rectangle (scrollerRect.X + scrollerRect.Width - 20, (int)(scrollerRect.Y + SCROLL_BAR_WIDTH + MathHelper.Clamp (scrollOffset, 0, maxScrollOffset) / Math.Max (1, maxScrollOffset) * (scrollerRect.Height - scrollBarDrawIndex - 20) + 0.5f), SCROLL_BAR_WIDTH, (int)(scrollBarDrawIndex + 0.5f)), color);
            else
                game.Util.DrawRectangle (batch, new Rectangle ((int)(scrollerRect.X + MIN_SCROLL_BAR_HEIGHT + MathHelper.Clamp (scrollOffset, 0, maxScrollOffset) / Math.Max (1, maxScrollOffset) * (scrollerRect.Width - scrollBarDrawIndex - 2 * MIN_SCROLL_BAR_HEIGHT) + 0.5f), scrollerRect.Y + scrollerRect.Height - 20, (int)(scrollBarDrawIndex + 0.5f), SCROLL_BAR_WIDTH), color);
        }
    }
}
