// Stand-in for the Android framework: Android.Widget text views, edit texts and buttons.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Text.Util;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;

namespace Android.Widget
{
    /// <summary>Shows text; it keeps the text (passed through its input filters, as Android does) and raises TextChanged on each change.</summary>
    public class TextView : View
    {
        private string text = string.Empty;
        private ICharSequence textFormatted;
        private IInputFilter[] filters = new IInputFilter[0];
        private IOnEditorActionListener editorActionListener;
        private TextPaint paint;
        private Android.Text.Layout layout;

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public event EventHandler<EditorActionEventArgs> EditorAction;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public virtual MatchOptions AutoLinkMask { get; set; }

        public virtual int CompoundDrawablePadding { get; set; }

        /// <summary>
        /// This is only the left padding, where Android also adds the width of a left compound
        /// drawable and the drawable padding.
        /// </summary>
        public virtual int CompoundPaddingLeft => PaddingLeft;

        public virtual int CurrentTextColor { get; private set; }

        public virtual TextUtils.TruncateAt Ellipsize { get; set; }

        public virtual int ExtendedPaddingTop => PaddingTopValue;

        public virtual GravityFlags Gravity { get; set; }

        public virtual string Hint { get; set; }

        public virtual ImeAction ImeOptions { get; set; }

        public virtual InputTypes InputType { get; set; }

        /// <summary>Null makes the text not editable by the user.</summary>
        public virtual IKeyListener KeyListener { get; set; }

        public virtual Android.Text.Layout Layout => layout ?? (layout = new Android.Text.Layout());

        public virtual bool LinksClickable { get; set; }

        public virtual IMovementMethod MovementMethod { get; set; }

        public virtual TextPaint Paint => paint ?? (paint = new TextPaint());

        public virtual string Text
        {
            get { return text; }
            set { SetText(value == null ? null : new Java.Lang.String(value)); }
        }

        public virtual ICharSequence TextFormatted
        {
            get { return textFormatted ?? new Java.Lang.String(text); }
            set { SetText(value); }
        }

        public virtual void SetFilters(IInputFilter[] filters)
        {
            this.filters = filters ?? new IInputFilter[0];
        }

        /// <summary>
        /// Empty, as are SetMaxLines, SetTextSize and SetTypeface below, where in Android they
        /// change how the text is laid out or drawn.
        /// </summary>
        public virtual void SetHorizontallyScrolling(bool whether)
        {
        }

        public virtual void SetMaxLines(int maxLines)
        {
        }

        public virtual void SetOnEditorActionListener(IOnEditorActionListener l)
        {
            editorActionListener = l;
        }

        /// <summary>
        /// The buffer type is ignored in this stub, where Android uses it to choose the kind of
        /// text buffer it keeps.
        /// </summary>
        public virtual void SetText(ICharSequence text, BufferType type)
        {
            SetText(text);
        }

        public virtual void SetText(int resid)
        {
            Text = Context.Resources.GetText(resid);
        }

        public virtual void SetTextColor(Color color)
        {
            CurrentTextColor = color;
        }

        public virtual void SetTextSize(ComplexUnitType unit, float size)
        {
        }

        public virtual void SetTypeface(Typeface tf, TypefaceStyle style)
        {
        }

        /// <summary>Performs the editor action: the EditorAction handlers, else the listener; true when handled.</summary>
        internal bool PerformEditorAction(ImeAction actionId)
        {
            EventHandler<EditorActionEventArgs> handler = EditorAction;
            if (handler != null)
            {
                EditorActionEventArgs args = new EditorActionEventArgs(true, actionId);
                handler(this, args);
                return args.Handled;
            }
            return editorActionListener != null && editorActionListener.OnEditorAction(this, actionId, null);
        }

        private void SetText(ICharSequence value)
        {
            foreach (IInputFilter filter in filters)
            {
                ICharSequence source = value ?? new Java.Lang.String(string.Empty);
                ICharSequence filtered = filter.FilterFormatted(source, 0, source.ToString().Length, new SpannableString(string.Empty), 0, 0);
                if (filtered != null)
                {
                    value = filtered;
                }
            }
            int before = text.Length;
            textFormatted = value;
            text = value?.ToString() ?? string.Empty;
            TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(text), 0, before, text.Length));
        }

        public enum BufferType
        {
            Spannable = 1
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId)
            {
                Handled = handled;
                ActionId = actionId;
            }

            public ImeAction ActionId { get; }

            public bool Handled { get; set; }
        }

        public interface IOnEditorActionListener : IJavaObject
        {
            bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e);
        }
    }

    /// <summary>A text view the user can edit: it has a key listener until it is set to null.</summary>
    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            KeyListener = TextKeyListener.Instance;
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    /// <summary>A button with a checked state; a click toggles it, and each change raises CheckedChange.</summary>
    public abstract class CompoundButton : Button
    {
        private bool isChecked;

        protected CompoundButton(Context context) : base(context)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                }
            }
        }

        internal override bool PerformClick()
        {
            Checked = !Checked;
            return base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }

        public virtual string TextOff { get; set; }

        public virtual string TextOn { get; set; }
    }

    public class ToggleButton : CompoundButton
    {
        public ToggleButton(Context context) : base(context)
        {
        }
    }
}
