// Stand-in for Mono.Android's Android.Widget: text, edit, button, image and layout views kept in memory (nothing is drawn).
using System.IO;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public enum Orientation { Horizontal, Vertical }

    public enum LayoutRules { AlignParentLeft = 9, AlignParentTop = 10, CenterInParent = 13 }

    public class TextView : View
    {
        public enum BufferType { Normal, Spannable, Editable }

        public interface IOnEditorActionListener
        {
            bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
        }

        IOnEditorActionListener onEditorActionListener;

        public TextView(Context context) : base(context) { }

        public string Text { get; set; } = "";
        // In the unit it was set in.
        public float TextSize { get; private set; }
        public ColorStateList TextColors { get; private set; }
        public IMovementMethod MovementMethod { get; set; }

        public void SetText(string text, BufferType type) => Text = text;

        public void SetText(Java.Lang.ICharSequence text, BufferType type) => Text = text.ToString();

        /// <summary>
        /// The unit is ignored here, while Android converts the size to pixels by it.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;

        public void SetTextColor(ColorStateList colors) => TextColors = colors;

        public void SetOnEditorActionListener(IOnEditorActionListener l) => onEditorActionListener = l;

        // What the input method's action key (Done, ...) calls.
        public void OnEditorAction(ImeAction actionCode) => onEditorActionListener?.OnEditorAction(this, actionCode, null);

        public override string ToString() => GetType().Name + " \"" + Text + "\"";
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }

        public override string ToString() => "EditText (input field)";
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public Drawable Drawable { get; private set; }

        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;

        // By the drawable's resource name.
        public override string ToString() => "ImageView " + Path.GetFileNameWithoutExtension(((BitmapDrawable)Drawable).FilePath);
    }

    public class ScrollView : ViewGroup
    {
        public ScrollView(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            public GravityFlags Gravity { get; set; }
        }

        public LinearLayout(Context context) : base(context) { }

        public Orientation Orientation { get; set; }
        public GravityFlags Gravity { get; private set; }

        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
    }

    public class RelativeLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }

            /// <summary>
            /// This stub's empty body drops the rule, while Android's RelativeLayout places the
            /// child by it.
            /// </summary>
            public void AddRule(LayoutRules verb) { }
        }

        public RelativeLayout(Context context) : base(context) { }
    }
}
