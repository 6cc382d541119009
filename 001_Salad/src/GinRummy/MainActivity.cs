/*
 * Hosts the Gin Rummy game inside an Android activity and layers native Android views over the
 * game's surface. OnCreate builds a RelativeLayout root, adds the game's View service to it as the
 * first child, and then runs the game. Later calls add or remove an instructions scroll view and a
 * text-entry dialog on that same root, where they draw over the game view. The static Current
 * property exposes the live instance, and Visible follows the resume and pause cycle. The input
 * dialog keeps its panel, callback and text field in three fields that HideInputDialog clears
 * together.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Content.Res;

using Microsoft.Xna.Framework;

using Java.IO;
using Android.Preferences;
using Android.Text;
using Android.Text.Method;
using Android.Net;
using Android.Util;


using Android.Views.InputMethods;
using Android.Text.Style;

using Android.Hardware;
using Microsoft.Xna.Framework.Audio;

namespace GinRummy {
    /// <summary>
    /// Listing keyboard, orientation and screen-size changes makes Android hand them to the running
    /// activity instead of destroying and recreating it, so the game and any overlays survive
    /// rotation. SingleInstance keeps a single copy of the activity in its own task.
    /// </summary>
    [Activity 
    (Label = "@string/ApplicationName", 
        MainLauncher = true, 
        Icon = "@drawable/icon",
        Theme = "@android:style/Theme.NoTitleBar",
        AlwaysRetainTaskState = true,
        HardwareAccelerated = true, 
        LaunchMode = Android.Content.PM.LaunchMode.SingleInstance,
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Sensor,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class MainActivity : AndroidGameActivity, TextView.IOnEditorActionListener, Android.Views.View.IOnClickListener {
        /// <summary>
        /// Root of the content view; the game view is its first child, and every overlay below is
        /// added to and removed from it.
        /// </summary>
        private RelativeLayout rootLayout;
        private GinRummyGame game;
        private ScrollView instructionsView;


        /// <summary>
        /// Non-null exactly while the input dialog is shown; InputDialogVisible reads it, and the
        /// callback and text field beside it are set and cleared along with it.
        /// </summary>
        private LinearLayout inputDialog;
        private Action<string> inputDialogAction;
        private EditText editText;

        public static MainActivity Current { get; private set; }
        // True while the game is in front (the reminder stays hidden then).
        public bool Visible { get; private set; }

        protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);
            // Set before the game is built, so anything reached during construction or Run can
            // already find this instance through Current.
            Current = this;

            rootLayout = new RelativeLayout(this);

            game = new GinRummyGame();
            // The plain View registered as a service is read back and added to the root, so the
            // game and the layout hold the same view object.
            game.Services.AddService(typeof(Android.Views.View), new Android.Views.View(this));
            rootLayout.AddView((Android.Views.View)game.Services.GetService(typeof(Android.Views.View)));
            SetContentView(rootLayout);
            // A notification tap starts the game with its extras in the intent.
            Salad.PushNotifications.PushNotificationController.Initialize(this, Intent);
            // On DesktopGL Run() plays the whole game here, before OnResume.
            Visible = true;
            game.Run();
        }

        protected override void OnResume() {
            base.OnResume();
            Visible = true;
        }

        protected override void OnPause() {
            base.OnPause();
            Visible = false;
        }

        /// <summary>
        /// Builds a full-size scroll view of titles, paragraphs and pictures, inset 20 dp on each
        /// side plus leftMargin on the left. Each call creates a new view and replaces
        /// instructionsView, and RemoveInstructions only removes the view held there.
        /// </summary>
        public void ShowInstructions(int leftMargin) {
            instructionsView = new ScrollView(this);
            var instructionsLayout = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            instructionsLayout.AddRule(LayoutRules.AlignParentTop);
            instructionsLayout.AddRule(LayoutRules.AlignParentLeft);
            var margin = Convert(20);
            instructionsLayout.SetMargins(leftMargin + margin, margin, margin, margin);
            instructionsView.LayoutParameters = instructionsLayout;
            rootLayout.AddView(instructionsView, instructionsLayout);
            
            var linear = new LinearLayout (this);
            linear.Orientation = Android.Widget.Orientation.Vertical;
            instructionsView.AddView (linear);
            
            // The title is bold at size 10 instead of 7 and centred; AddView keeps these layout
            // params and only sets their bottom margin.
            var title = CreateTextView ("Instructions/Title", true, 10);
            var titlelayout = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            titlelayout.Gravity = GravityFlags.CenterHorizontal;
            title.LayoutParameters = titlelayout;
            AddView (linear, title);

            AddView (linear, CreateTextView ("Instructions/HowToPlay1"));
            AddView (linear, CreateTextView ("Instructions/HowToPlay2"));
            AddView (linear, CreateImageView (Resource.Drawable.picture_cards, 60));
            AddView (linear, CreateTextView ("Instructions/HowToPlay3"));
            AddView (linear, CreateImageView (Resource.Drawable.picture_deck, 60));
            AddView (linear, CreateTextView ("Instructions/HowToPlay4"));
            AddView (linear, CreateTextView ("Instructions/HowToPlay5"));
            AddView (linear, CreateTextView ("Instructions/HowToPlay6"));
            AddView (linear, CreateTextView ("Instructions/KnockingTitle", true));
            AddView (linear, CreateTextView ("Instructions/Knocking1"));
            AddView (linear, CreateTextView ("Instructions/Knocking2"));
            AddView (linear, CreateTextView ("Instructions/LayingOffTitle", true));
            AddView (linear, CreateTextView ("Instructions/Scoring1"));
            AddView (linear, CreateImageView (Resource.Drawable.picture_meld, 180));
            AddView (linear, CreateTextView ("Instructions/Scoring2"));
            AddView (linear, CreateTextView ("Instructions/Scoring3"));
            AddView (linear, CreateTextView ("Instructions/Scoring4"));
            AddView (linear, CreateTextView ("Instructions/Scoring5"));
            // These lines call LinearLayout.AddView directly, so unlike the AddView helper they
            // get no 10 dp bottom margin and stay packed together.
            linear.AddView (CreateTextView("Please email:"));
            linear.AddView (CreateTextView("<a href='mailto:support@cardapps.example'>support@cardapps.example</a>"));
            AddView (linear, CreateTextView ("with any questions and feedback."));
            AddView(linear, CreateTextView("<a href='http://www.cardapps.example/privacy.html'>View privacy policy</a>"));
            linear.AddView (CreateTextView ("Copyright © 2016 Northwind Cardworks", false, 5));
           
        }

        public void RemoveInstructions() {
            if (instructionsView != null) {
                rootLayout.RemoveView(instructionsView);
                instructionsView = null;
            }
        }

        /// <summary>
        /// Looks the text up through the game's resource strings, then wraps it in &lt;b&gt; when
        /// bold. The result is parsed as HTML so anchor tags become links. Size is in typographic
        /// points, not dp.
        /// </summary>
        TextView CreateTextView(string text, bool bold = false, int size = 7) {
            var view = new TextView (this);
            if (bold)
                text = "<b>" + game.GetResourceString(text) + "</b>";
            else
                text = game.GetResourceString(text);
            var htmlText = Html.FromHtml(text);
            view.SetText (htmlText, TextView.BufferType.Spannable);
            view.SetTextSize(ComplexUnitType.Pt, size);
            // A colour state list uses the first entry whose states match, so the empty set, which
            // matches anything, must stay last as the fallback; a negative id means that state
            // must be absent.
            int[][] states = new int[][] { 
                    new int[] { Android.Resource.Attribute.StateFocused },
                    new int[] { Android.Resource.Attribute.StatePressed, -Android.Resource.Attribute.StateEnabled },
                    new int[] { -Android.Resource.Attribute.StateEnabled },
                    new int[] { } // Must be last
                };
            int[] colors = new int[] { Android.Graphics.Color.White.ToArgb(),
                    Android.Graphics.Color.White.ToArgb(),
                    Android.Graphics.Color.White.ToArgb(),
                    Android.Graphics.Color.White.ToArgb() };
            var sl = new ColorStateList(states, colors);
            view.SetTextColor(sl);
            // Without LinkMovementMethod, the links produced by Html.FromHtml would show but would
            // not respond to taps.
            view.MovementMethod = new Android.Text.Method.LinkMovementMethod();
            return view;
        }

        ImageView CreateImageView (int drawableId, int height) {
            var layout = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, Convert (height));
            layout.Gravity = GravityFlags.Left;
            layout.SetMargins (Convert (10), 0, Convert (10), 0);
            ImageView view = new ImageView (this);
            view.LayoutParameters = layout;
            view.SetImageDrawable (Resources.GetDrawable (drawableId));
            return view;
        }

        /// <summary>
        /// Scales a dp value by the display density and truncates: 10 at density 1.75 gives 17.5,
        /// which becomes 17.
        /// </summary>
        public int Convert (float pixelValue) {
            DisplayMetrics displayMetrics = Resources.DisplayMetrics;
            float deviceScale = displayMetrics.Density;
            return (int)(pixelValue * deviceScale);
        }

        /// <summary>
        /// Uses the same scaling as Convert but rounds, so 10 at density 1.75 gives 18 here and the
        /// two helpers can differ by one pixel.
        /// </summary>
        int DpToPx (int dp) {
            DisplayMetrics displayMetrics = Resources.DisplayMetrics;
            return ((int)System.Math.Round (dp * displayMetrics.Density));
        }


        /// <summary>
        /// Gives the view wrap-content LinearLayout params when it has none, then sets a 10 dp
        /// bottom margin. The cast expects any existing params to be LinearLayout params.
        /// </summary>
        public void AddView(LinearLayout linearLayout, Android.Views.View view) {
            if (view.LayoutParameters == null) {
                view.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            }
            ((LinearLayout.LayoutParams)view.LayoutParameters).BottomMargin = Convert(10);
            linearLayout.AddView(view);
        }

        /// <summary>
        /// Removes any earlier dialog first, so only one exists and only the newest callback can
        /// fire. It then centres a translucent rounded panel holding a 200 dp text field and an OK
        /// button, both of which report back to this activity.
        /// </summary>
        public void ShowInputDialog(Action<string> inputDialogAction) {
            HideInputDialog();
            this.inputDialogAction = inputDialogAction;

            inputDialog = new LinearLayout (this);
            inputDialog.Orientation = Android.Widget.Orientation.Vertical;
            inputDialog.SetGravity (GravityFlags.Center);
            int padding = DpToPx (10);
            inputDialog.SetPadding (padding, padding, padding, padding);
            var paintDrawable = new PaintDrawable (Android.Graphics.Color.Argb (150, 0, 0, 0));
            paintDrawable.SetCornerRadius (DpToPx (5));
            inputDialog.SetBackgroundDrawable (paintDrawable);

            editText = new EditText (this);
            var textLayout = new ViewGroup.LayoutParams (DpToPx (200), ViewGroup.LayoutParams.WrapContent);
            inputDialog.AddView (editText, textLayout);
            editText.SetOnEditorActionListener (this);


            var button = new Button (this);
            button.SetText ("OK", TextView.BufferType.Normal);
            button.SetOnClickListener(this);

            inputDialog.AddView (button);
            var layout = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.WrapContent, RelativeLayout.LayoutParams.WrapContent);
            layout.AddRule(LayoutRules.CenterInParent);
            rootLayout.AddView(inputDialog, layout);

            // Focus must land on the text field before ShowSoftInput, which shows the keyboard for
            // the focused view.
            editText.FocusableInTouchMode = true;
            editText.RequestFocus ();
            var inputManager = (InputMethodManager)this.GetSystemService("input_method");
            inputManager.ShowSoftInput(editText, ShowFlags.Implicit);

        }

        public void HideInputDialog() {
            if (inputDialog == null)
                return;

            rootLayout.RemoveView(inputDialog);
            inputDialog = null;
            inputDialogAction = null;
            editText = null;
        }

        /// <summary>
        /// Only the Done action submits. The callback runs before HideInputDialog because hiding
        /// clears both the callback and editText. Returning false reports the event as not
        /// consumed.
        /// </summary>
        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, Android.Views.KeyEvent e) {
            if (actionId == ImeAction.Done) {
                if (inputDialogAction != null)
                    inputDialogAction(editText.Text);
                HideInputDialog();
            }
            return false;
        }

        /// <summary>
        /// The OK button is the only view given this listener, so every click is a submit, in the
        /// same order as OnEditorAction: callback first, then hide.
        /// </summary>
        public void OnClick(Android.Views.View v) {
            if (inputDialogAction != null)
                inputDialogAction(editText.Text);
            HideInputDialog();
        }

        public bool InputDialogVisible {
            get { return inputDialog != null; }
        }
    }
}
