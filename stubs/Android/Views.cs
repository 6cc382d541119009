// Stand-in for Mono.Android's Android.Views: views and view groups kept in memory (nothing is drawn), and the input method manager.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags { CenterHorizontal = 1, Left = 3, Center = 17 }

    public class KeyEvent { }

    public class View
    {
        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        IOnClickListener onClickListener;

        public View(Context context) => Context = context;

        public Context Context { get; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        // The game's view fills the device's screen; here the screen is the display.
        public int Width => Microsoft.Xna.Framework.Graphics.GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
        public int Height => Microsoft.Xna.Framework.Graphics.GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public Drawable Background { get; private set; }
        public bool FocusableInTouchMode { get; set; }
        public bool IsFocused { get; private set; }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void SetBackgroundDrawable(Drawable background) => Background = background;

        // In touch mode only views focusable in touch mode take focus.
        public bool RequestFocus() => IsFocused = FocusableInTouchMode;

        public void SetOnClickListener(IOnClickListener l) => onClickListener = l;

        public bool PerformClick()
        {
            onClickListener?.OnClick(this);
            return onClickListener != null;
        }
    }

    public class ViewGroup : View
    {
        public class LayoutParams
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }

        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => children[index];

        public void AddView(View child) => children.Add(child);

        public void AddView(View child, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            children.Add(child);
        }

        public void RemoveView(View view) => children.Remove(view);
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Done = 6 }

    [Flags]
    public enum ShowFlags { Implicit = 1 }

    public class InputMethodManager : Java.Lang.Object
    {
        // Android serves only the focused view; there is no soft keyboard to show here.
        public bool ShowSoftInput(View view, ShowFlags flags) => view.IsFocused;
    }
}
