// Stand-in for the Android framework: Android.Views view groups and layout parameters.
using System.Collections.Generic;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    /// <summary>A view that holds child views, in order.</summary>
    public abstract class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public virtual int ChildCount => children.Count;

        public virtual void AddView(View child)
        {
            AddView(child, -1);
        }

        /// <summary>Adds the child; one without layout parameters gets this group's default ones, as in Android.</summary>
        public virtual void AddView(View child, int index)
        {
            if (child.LayoutParameters == null)
            {
                child.LayoutParameters = GenerateLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            }
            // No check here that the child already has a parent. Android throws an
            // IllegalStateException then, while this stub adds the child again and moves its
            // ParentView.
            child.ParentView = this;
            if (index < 0 || index > children.Count)
            {
                // An index past the end appends here, where Android throws an
                // IndexOutOfBoundsException.
                children.Add(child);
            }
            else
            {
                children.Insert(index, child);
            }
        }

        public virtual void AddView(View child, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child, -1);
        }

        public virtual View GetChildAt(int index)
        {
            return index >= 0 && index < children.Count ? children[index] : null;
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return false;
        }

        public virtual void RemoveAllViews()
        {
            children.ForEach(c => c.ParentView = null);
            children.Clear();
        }

        public virtual void RemoveView(View view)
        {
            if (children.Remove(view))
            {
                view.ParentView = null;
            }
        }

        public virtual void RemoveViewAt(int index)
        {
            children[index].ParentView = null;
            children.RemoveAt(index);
        }

        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
        }

        /// <summary>The layout parameters of this group's kind for a child of the given size.</summary>
        internal virtual LayoutParams GenerateLayoutParams(int width, int height)
        {
            // Android's plain ViewGroup gives LayoutParams without margins, but this stub gives
            // MarginLayoutParams to any group that does not override it.
            return new MarginLayoutParams(width, height);
        }

        internal override View Find(int id)
        {
            View found = base.Find(id);
            for (int i = 0; found == null && i < children.Count; i++)
            {
                found = children[i].Find(id);
            }
            return found;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Height { get; set; }

            public int Width { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int BottomMargin { get; set; }

            public int LeftMargin { get; set; }

            public int RightMargin { get; set; }

            public int TopMargin { get; set; }
        }
    }
}
