// Stand-in for Mono.Android's Android.Graphics: colours and drawables kept as values (nothing is drawn).

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        Color(int argb) => this.argb = argb;

        public static Color White => new Color(-1);

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(alpha << 24 | red << 16 | green << 8 | blue);

        public int ToArgb() => argb;
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable { }

    public class BitmapDrawable : Drawable
    {
        /// <summary>
        /// Only the path is kept, where Android decodes the bitmap from the file.
        /// </summary>
        public BitmapDrawable(string filepath) => FilePath = filepath;

        public string FilePath { get; }
    }

    public class PaintDrawable : Drawable
    {
        public PaintDrawable(Color color) => Color = color;

        public Color Color { get; }
        public float CornerRadius { get; private set; }

        public void SetCornerRadius(float radius) => CornerRadius = radius;
    }
}
