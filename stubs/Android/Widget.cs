// Stand-in for Android.Widget: the widgets the app builds or inflates, holding their state.
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public Orientation Orientation { get; set; }

        /// <summary>
        /// Does nothing here, whereas Android positions the layout's children by the given gravity.
        /// </summary>
        public void SetGravity(GravityFlags gravity) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public virtual string Text { get; set; } = "";
        public string Hint { get; set; }
        public Color? TextColor { get; private set; }
        public TextAlignment TextAlignment { get; set; }

        public void SetTextColor(Color color) => TextColor = color;

        /// <summary>
        /// Ignores the unit and size here, whereas Android changes the text size.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) { }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Focusable = true;
            FocusableInTouchMode = true;
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class CompoundButton : Button
    {
        private bool isChecked;

        public CompoundButton(Context context) : base(context) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>Raises CheckedChange only when the state changes, as Android does.</summary>
        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs());
            }
        }

        /// <summary>A tap toggles the state before the click listeners run.</summary>
        public override bool PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
            return true;
        }

        public class CheckedChangeEventArgs : EventArgs
        {
        }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context) { }

        public string TextOn { get; set; } = "ON";
        public string TextOff { get; set; } = "OFF";

        public override string Text
        {
            get { return Checked ? TextOn : TextOff; }
            set { }
        }
    }
}
