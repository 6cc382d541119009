// Stand-in for Mono.Android's Android.Views: views and view groups kept in memory (nothing is drawn; the console shows what joins and leaves the screen), and the input method manager (the console is the soft keyboard).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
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
        internal ViewGroup Parent { get; set; }
        // True while the view is in its activity's content view, that is, on the screen.
        internal bool Shown { get; private set; }
        internal virtual IEnumerable<View> Children => Enumerable.Empty<View>();

        // Joins or leaves the screen with its children; a view that joins is shown on the console,
        // one line each, indented by its depth under the content view.
        internal void SetShown(bool shown, bool print)
        {
            Shown = shown;
            if (print)
            {
                int depth = 0;
                for (var p = Parent; p?.Parent != null; p = p.Parent)
                    depth++;
                Console.WriteLine(new string(' ', 2 * depth) + "View shown: " + this);
            }
            foreach (var child in Children)
                child.SetShown(shown, print);
        }

        // What the screen would show of the view.
        public override string ToString() => GetType().Name;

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

        internal override IEnumerable<View> Children => children;

        public void AddView(View child)
        {
            children.Add(child);
            child.Parent = this;
            if (Shown)
                child.SetShown(true, true);
        }

        public void AddView(View child, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child);
        }

        public void RemoveView(View view)
        {
            if (children.Remove(view) && view.Shown)
            {
                Console.WriteLine("View removed: " + view);
                view.SetShown(false, false);
            }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Done = 6 }

    [Flags]
    public enum ShowFlags { Implicit = 1 }

    public class InputMethodManager : Java.Lang.Object
    {
        // The field that the next line typed goes to.
        Android.Widget.TextView field;

        // The soft keyboard is the console, read line by line as the user types.
        internal InputMethodManager() => new Thread(Type) { IsBackground = true }.Start();

        // Android serves only the focused view. The next line typed goes into the field, then its
        // Done action, as a device's keyboard delivers them.
        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            if (!view.IsFocused)
                return false;
            field = view as Android.Widget.TextView;
            return true;
        }

        // Reads lines until standard input closes; a line typed while no field on the screen has
        // the keyboard goes nowhere.
        void Type()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                var typedInto = Interlocked.Exchange(ref field, null);
                if (typedInto == null || !typedInto.Shown)
                    continue;
                typedInto.Text = line;
                typedInto.OnEditorAction(ImeAction.Done);
            }
        }
    }
}
