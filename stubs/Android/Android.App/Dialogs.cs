// Stand-in for the Android framework: Android.App dialogs and the alert dialog builder.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>A window shown over the activity; it keeps its title, content and whether it is showing.</summary>
    public class Dialog : Java.Lang.Object
    {
        /// <summary>The dialogs showing, in the order they were shown.</summary>
        internal static readonly List<Dialog> Open = new List<Dialog>();

        private Window window;

        internal string Title;

        internal int TitleId;

        /// <summary>What an alert dialog shows (message, buttons, items, view); null for a plain dialog.</summary>
        internal AlertParams Alert;

        internal bool Showing;

        internal Dialog(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// The theme resource id is ignored in this stub; Android styles the dialog with that
        /// theme.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context)
        {
        }

        internal Context Context { get; }

        public virtual Window Window => window ?? (window = new Window(Context));

        public virtual void Hide()
        {
            Close();
        }

        public virtual void SetContentView(View view)
        {
            Window.SetContentView(view);
        }

        public void SetTitle(string title)
        {
            Title = title;
        }

        /// <summary>
        /// Nothing is drawn and no OnCreate or OnStart runs here, unlike Android's show. Calling
        /// Show again moves the dialog to the end of Open, so TopShowing and Back reach it first.
        /// </summary>
        public virtual void Show()
        {
            Showing = true;
            lock (Open)
            {
                Open.Remove(this);
                Open.Add(this);
            }
        }

        /// <summary>The dialog shown last that is still showing, or null.</summary>
        internal static Dialog TopShowing()
        {
            lock (Open)
            {
                return Open.LastOrDefault();
            }
        }

        /// <summary>Closes the dialogs of the context (its activity is going away).</summary>
        internal static void CloseAll(Context context)
        {
            lock (Open)
            {
                Open.Where(d => d.Context == context).ToList().ForEach(d => d.Close());
            }
        }

        /// <summary>Takes the dialog off the screen.</summary>
        internal void Close()
        {
            Showing = false;
            lock (Open)
            {
                Open.Remove(this);
            }
        }
    }

    /// <summary>The content of an alert dialog as its builder set it; buttons are keyed by Android's "which" (-1 positive, -2 negative, -3 neutral).</summary>
    internal sealed class AlertParams
    {
        internal const int Positive = -1;
        internal const int Negative = -2;
        internal const int Neutral = -3;

        internal string Title;
        internal int TitleId;
        internal string Message;
        internal int MessageId;
        internal readonly Dictionary<int, AlertButton> Buttons = new Dictionary<int, AlertButton>();
        internal string[] Items;
        internal int CheckedItem = -1;
        internal bool[] CheckedItems;
        internal EventHandler<DialogClickEventArgs> ItemsHandler;
        internal EventHandler<DialogMultiChoiceClickEventArgs> MultiChoiceHandler;
        internal View View;
        internal bool Cancelable = true;

        /// <summary>True for single-choice items, which leave the dialog open when one is picked.</summary>
        internal bool SingleChoice;

        internal void SetButton(int which, string text, int textId, EventHandler<DialogClickEventArgs> handler)
        {
            Buttons[which] = new AlertButton { Text = text, TextId = textId, Handler = handler };
        }

        internal T Fill<T>(T dialog) where T : Dialog
        {
            dialog.Title = Title;
            dialog.TitleId = TitleId;
            dialog.Alert = this;
            return dialog;
        }
    }

    internal sealed class AlertButton
    {
        internal string Text;
        internal int TextId;
        internal EventHandler<DialogClickEventArgs> Handler;
    }

    public class AlertDialog : Dialog
    {
        internal AlertDialog(Context context) : base(context)
        {
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Context context;
            private readonly AlertParams alert = new AlertParams();

            public Builder(Context context)
            {
                this.context = context;
            }

            public virtual AlertDialog Create()
            {
                return alert.Fill(new AlertDialog(context));
            }

            public virtual Builder SetCancelable(bool cancelable)
            {
                alert.Cancelable = cancelable;
                return this;
            }

            public virtual Builder SetMessage(int messageId)
            {
                alert.MessageId = messageId;
                return this;
            }

            public virtual Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                alert.SetButton(AlertParams.Negative, null, textId, handler);
                return this;
            }

            public virtual Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                alert.SetButton(AlertParams.Positive, null, textId, handler);
                return this;
            }

            public virtual Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
            {
                alert.Items = items;
                alert.CheckedItem = checkedItem;
                alert.ItemsHandler = handler;
                alert.SingleChoice = true;
                return this;
            }

            public Builder SetTitle(string title)
            {
                alert.Title = title;
                return this;
            }

            public virtual Builder SetTitle(int titleId)
            {
                alert.TitleId = titleId;
                return this;
            }

            public virtual AlertDialog Show()
            {
                AlertDialog dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        /// <summary>
        /// The values are only stored: this class shows no picker and never calls the listener,
        /// whereas Android calls OnDateSet when the user confirms a date.
        /// </summary>
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context)
        {
            Listener = listener;
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
        }

        internal IOnDateSetListener Listener { get; }

        internal int Year { get; }

        /// <summary>The month, 0-based as in Android.</summary>
        internal int Month { get; }

        internal int DayOfMonth { get; }

        public interface IOnDateSetListener : IJavaObject
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }
    }

    public class TimePickerDialog : AlertDialog
    {
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            Listener = listener;
            HourOfDay = hourOfDay;
            Minute = minute;
            Is24HourView = is24HourView;
        }

        internal IOnTimeSetListener Listener { get; }

        internal int HourOfDay { get; }

        internal int Minute { get; }

        internal bool Is24HourView { get; }

        public interface IOnTimeSetListener : IJavaObject
        {
            void OnTimeSet(TimePicker view, int hourOfDay, int minute);
        }
    }
}
