// Stand-in for the Android framework: Android.Support.V7.App compat activity, action bar and alert dialog.
using System;
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using Android.Views;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Android.Support.V7.App
{
    public class AppCompatActivity : FragmentActivity
    {
        private ActionBar supportActionBar;

        /// <summary>The action bar, once a toolbar has been set as the action bar.</summary>
        public virtual ActionBar SupportActionBar => supportActionBar;

        public virtual void SetSupportActionBar(Toolbar toolbar)
        {
            // A new action bar with no title is made on each call here, whereas Android gives the
            // toolbar's action bar the activity's title.
            supportActionBar = toolbar == null ? null : new ActionBar(toolbar);
        }
    }

    /// <summary>The bar at the top of the screen, shown by a toolbar; it keeps its title and home button settings.</summary>
    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar(Toolbar toolbar)
        {
            Toolbar = toolbar;
        }

        internal Toolbar Toolbar { get; }

        internal bool DisplayHomeAsUp { get; private set; }

        internal bool DisplayShowHome { get; private set; }

        internal int HomeAsUpIndicator { get; private set; }

        public virtual string Title { get; set; }

        public virtual void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
            DisplayHomeAsUp = showHomeAsUp;
        }

        public virtual void SetDisplayShowHomeEnabled(bool showHome)
        {
            DisplayShowHome = showHome;
        }

        public virtual void SetHomeAsUpIndicator(int resId)
        {
            HomeAsUpIndicator = resId;
        }
    }

    public class AppCompatDialog : Dialog
    {
        internal AppCompatDialog(Context context) : base(context)
        {
        }
    }

    public class AlertDialog : AppCompatDialog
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

            /// <summary>
            /// The theme is ignored in this stub, unlike Android, where the built dialog uses that
            /// theme.
            /// </summary>
            public Builder(Context context, int theme) : this(context)
            {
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

            public virtual Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                alert.Items = items;
                alert.ItemsHandler = handler;
                return this;
            }

            public Builder SetMessage(string message)
            {
                alert.Message = message;
                return this;
            }

            public virtual Builder SetMessage(int messageId)
            {
                alert.MessageId = messageId;
                return this;
            }

            public virtual Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler)
            {
                alert.Items = items;
                alert.CheckedItems = checkedItems;
                alert.MultiChoiceHandler = handler;
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                alert.SetButton(AlertParams.Negative, text, 0, handler);
                return this;
            }

            public virtual Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                alert.SetButton(AlertParams.Negative, null, textId, handler);
                return this;
            }

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                alert.SetButton(AlertParams.Neutral, text, 0, handler);
                return this;
            }

            public virtual Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                alert.SetButton(AlertParams.Neutral, null, textId, handler);
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                alert.SetButton(AlertParams.Positive, text, 0, handler);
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

            public virtual Builder SetView(View view)
            {
                alert.View = view;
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
}
