// Stand-in for the Android framework: Android.Text styled text, HTML, input filters and text events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Android.Graphics;
using Android.Runtime;
using Java.Lang;

namespace Android.Text
{
    /// <summary>
    /// Imitates Android's text types: styled strings record their spans without drawing them, HTML
    /// becomes plain text, and a length filter trims what is typed.
    /// </summary>
    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        ClassNumber = 2,
        TextVariationWebEmailAddress = 208,
        NumberFlagDecimal = 8192,
        TextFlagCapSentences = 16384,
        TextFlagAutoCorrect = 32768
    }

    public enum FromHtmlOptions
    {
        ModeLegacy = 0
    }

    public enum SpanTypes
    {
        ExclusiveExclusive = 33
    }

    public interface ISpanned : ICharSequence
    {
    }

    public interface ISpannable : ISpanned
    {
    }

    public interface IInputFilter : IJavaObject
    {
        /// <summary>The text to use instead of source[start, end) replacing dest[dstart, dend), or null to accept it.</summary>
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    /// <summary>Text with markup objects (spans) attached to ranges of it.</summary>
    public class SpannableString : Java.Lang.Object, ISpannable
    {
        private readonly string text;

        internal readonly List<Span> Spans = new List<Span>();

        public SpannableString(string source)
        {
            text = source ?? string.Empty;
        }

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            // Unlike Android, which throws for a range outside the text, this stub accepts any
            // start and end without checking.
            Spans.Add(new Span { What = what, Start = start, End = end, Flags = flags });
        }

        public IEnumerator<char> GetEnumerator()
        {
            return text.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return text;
        }

        internal sealed class Span
        {
            internal Java.Lang.Object What;
            internal int Start;
            internal int End;
            internal SpanTypes Flags;
        }
    }

    /// <summary>Limits the text to a maximum number of characters, as Android's InputFilter.LengthFilter.</summary>
    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        private readonly int max;

        public InputFilterLengthFilter(int max)
        {
            this.max = max;
        }

        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            int keep = max - (dest.ToString().Length - (dend - dstart));
            if (keep <= 0)
            {
                return new Java.Lang.String(string.Empty);
            }
            if (keep >= end - start)
            {
                return null;
            }
            // Unlike Android's LengthFilter, this cut does not step back when it would split a
            // surrogate pair, so half of a pair can be kept.
            return new Java.Lang.String(source.ToString().Substring(start, keep));
        }
    }

    /// <summary>Turns HTML into styled text; the stand-in keeps the text only (line breaks for br and paragraphs, entities decoded).</summary>
    public class Html : Java.Lang.Object
    {
        public static ISpanned FromHtml(string source)
        {
            return FromHtml(source, FromHtmlOptions.ModeLegacy);
        }

        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            string text = Regex.Replace(source ?? string.Empty, @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</?(p|div)\b[^>]*>", "\n\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", string.Empty);
            text = Regex.Replace(text, @" *\n *", "\n");
            text = Regex.Replace(text, @"\n{3,}", "\n\n");
            return new SpannableString(WebUtility.HtmlDecode(text).Trim('\n'));
        }
    }

    /// <summary>The text layout of a text view; drawing is visual and does nothing.</summary>
    public class Layout : Java.Lang.Object
    {
        internal Layout()
        {
        }

        public virtual void Draw(Canvas c)
        {
        }
    }

    public class TextPaint : Paint
    {
    }

    public class TextUtils : Java.Lang.Object
    {
        public enum TruncateAt
        {
            End = 3
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The start, before and after counts are ignored here, unlike Android's binding, whose
        /// args expose them as properties; only the text is kept.
        /// </summary>
        public TextChangedEventArgs(ICharSequence text, int start, int before, int after)
        {
            Text = text;
        }

        public IEnumerable<char> Text { get; }
    }
}
