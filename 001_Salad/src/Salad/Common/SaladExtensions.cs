/*
 * Small MonoGame helpers for vectors, texture origins, angles on a circle, and in-place list
 * shuffling.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Salad.Common
{
    public static class SaladExtensions
    {
        public static Vector2 ToVector2(this Point point)
        {
            return new Vector2(point.X, point.Y);
        }

        public static Vector2 GetOrigin(this Texture2D tex)
        {
            // The centre of the texture in pixels; a 64x32 texture gives (32, 16).
            return new Vector2(tex.Width, tex.Height) / 2;
        }

        public static float AngleFromDirection(Vector2 dir)
        {
            // Angle in radians, from -π to π, measured from the positive X axis; (0, 1) gives π/2.
            return (float)Math.Atan2(dir.Y, dir.X);
        }

        public static Vector2 GetPositionAtCircle(float angleDegrees, float radius)
        {
            float x = 0, y = 0, radians = 0;

            // Degrees become radians; 90 degrees with radius 10 gives about (0, 10), with X only
            // near zero because of float rounding.
            radians = (float)((angleDegrees * Math.PI) / 180.0f);
            x = (float)(radius * Math.Cos(radians));
            y = (float)(radius * Math.Sin(radians));

            return new Vector2(x, y);
        }

        /// <summary>
        /// Fisher-Yates shuffle in place: each position n, from the last down to 1, swaps with a
        /// random index from 0 to n, so lists of zero or one item stay unchanged.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list, Random radom)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = radom.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
