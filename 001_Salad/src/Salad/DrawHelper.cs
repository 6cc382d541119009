/*
 * Small geometry and drawing helpers for XNA rectangles and for SaladSpriteBatch. Every
 * float-to-int conversion here uses a cast, which truncates toward zero, so fractional centers and
 * sizes lose their fraction. The text helpers turn a font name into a BMFont through AssetHelper.
 * They fix vertical alignment to Center and default the color to white. The rectangle helpers are
 * used by the ad dialogs to lay out buttons and text boxes.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Salad
{
    public static class DrawHelper
    {
        /// <summary>
        /// Extends the base area by the padding on each side plus one extra pixel all round.
        /// Example: BaseWidth 960 and PaddingWidth 20 give X = -21 and Width = 960 + 40 + 2 = 1002.
        /// </summary>
        public static Rectangle Bounds(this DrawMode drawMode)
        {
            return new Rectangle()
            {
                X = (int)(-drawMode.PaddingWidth) - 1,
                Y = (int)(-drawMode.PaddingHeight) - 1,
                Width = (int)(drawMode.BaseWidth + drawMode.PaddingWidth * 2f + 2f),
                Height = (int)(drawMode.BaseHeight + drawMode.PaddingHeight * 2f + 2f)
            };
        }

        /// <summary>
        /// Subtracts half the size from the center, then truncates. Example: center X 100 and width
        /// 31 give X = (int)84.5 = 84 and Width = 31, so odd sizes sit half a pixel left of true
        /// center.
        /// </summary>
        public static Rectangle CenterRect(Vector2 center, float width, float height)
        {
            return new Rectangle()
            {
                X = (int)(center.X - width / 2f),
                Y = (int)(center.Y - height / 2f),
                Width = (int)width,
                Height = (int)height
            };
        }

        public static Rectangle CenterRect(float centerX, float centerY, float width, float height)
        {
            return new Rectangle()
            {
                X = (int)(centerX - width / 2f),
                Y = (int)(centerY - height / 2f),
                Width = (int)width,
                Height = (int)height
            };
        }

        public static Rectangle CenterRect(Vector2 center, Texture2D texture)
        {
            return CenterRect(center, texture.Width, texture.Height);
        }

        public static Rectangle CenterRect(Vector2 center, Vector2 size)
        {
            return CenterRect(center, size.X, size.Y);
        }

        /// <summary>
        /// A null color becomes white, and vertical alignment is always Center. The named font is
        /// wrapped as the only entry of a BMFont array.
        /// </summary>
        public static void DrawWrappedString(this SaladSpriteBatch batch, string text, Rectangle rect, string font, bool multiline = false, FontMode fontMode = FontMode.Center, Color? color = null)
        {
            batch.DrawWrappedString(text, rect, fontMode, VerticalAlign.Center, color.HasValue ? color.Value : Color.White, multiline,
                new BMFont[] { AssetHelper.GetBMFont(font) });
        }

        /// <summary>
        /// Draws several prepared calls with one font; CreateWrappedString builds the calls with
        /// the same defaults as the single-string overload.
        /// </summary>
        public static void DrawWrappedString(this SaladSpriteBatch batch, string font, List<WrappedTextCall> texts)
        {
            batch.DrawWrappedString(AssetHelper.GetBMFont(font), texts.ToArray());
        }

        public static WrappedTextCall CreateWrappedString(string text, Rectangle rect, bool multiline = false, FontMode fontMode = FontMode.Center, Color? color = null)
        {
            return new WrappedTextCall()
            {
                str = text,
                rect = rect,
                multiline = multiline,
                color = color.HasValue ? color.Value : Color.White,
                vAlign = VerticalAlign.Center,
                hAlign = fontMode
            };
        }

        public static Rectangle Rect(float x, float y, float width, float height)
        {
            return new Rectangle((int)x, (int)y, (int)width, (int)height);
        }

        /// <summary>
        /// Width and height are the corner differences, so a bottomRight above or left of topLeft
        /// yields a negative size.
        /// </summary>
        public static Rectangle Rect(Vector2 topLeft, Vector2 bottomRight)
        {
            return Rect(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
        }

        public static Vector2 TopLeft(this Rectangle rect)
        {
            return new Vector2(rect.Left, rect.Top);
        }

        public static Vector2 BottomRight(this Rectangle rect)
        {
            return new Vector2(rect.Right, rect.Bottom);
        }

        /// <summary>
        /// The offset is added as a float and then truncated, so an offset of 0.9 leaves the
        /// rectangle where it was.
        /// </summary>
        public static Rectangle Offseted(this Rectangle rect, Vector2 offset)
        {
            return Rect(rect.X + offset.X, rect.Y + offset.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// The destination is the texture size times scale, centered on position; a scale of 2 on a
        /// 50×40 texture fills a 100×80 box.
        /// </summary>
        public static void DrawAssetCentered(this SaladSpriteBatch batch, Texture2D texture, Vector2 position, float scale, Color color)
        {
            Rectangle destination = CenterRect(position, texture.Width * scale, texture.Height * scale);
            batch.Draw(texture, destination, color);
        }

        public static void DrawAssetCentered(this SaladSpriteBatch batch, Texture2D texture, Vector2 position, Rectangle sourceRectangle, float scale, Color color)
        {
            Rectangle destination = CenterRect(position, sourceRectangle.Width * scale, sourceRectangle.Height * scale);
            batch.Draw(texture, destination, sourceRectangle, color);
        }

        /// <summary>
        /// A height of 0 means everything below the offset. Example: a rect of height 100 with
        /// offset 30 gives Y + 30 and height 70.
        /// </summary>
        public static Rectangle CutVertical(this Rectangle rect, int offset, int height = 0)
        {
            if (height == 0)
            {
                height = rect.Height - offset;
            }
            return new Rectangle(rect.X, rect.Y + offset, rect.Width, height);
        }

        /// <summary>
        /// Integer division moves the top by only half the value, rounded down. Example: value 5
        /// moves Y by 2 and cuts height by 5, so 3 pixels come off the bottom.
        /// </summary>
        public static Rectangle ShrinkVertical(this Rectangle rect, int value)
        {
            return new Rectangle(rect.X, rect.Y + value / 2, rect.Width, rect.Height - value);
        }

        /// <summary>
        /// Same rounding on both axes. Example: (0, 0, 255, 91) shrunk by 40 becomes (20, 20, 215,
        /// 51).
        /// </summary>
        public static Rectangle Shrink(this Rectangle rect, int value)
        {
            return new Rectangle(rect.X + value / 2, rect.Y + value / 2, rect.Width - value, rect.Height - value);
        }
    }
}
