// Stand-in for Mono.Android's Android.Text: Html.FromHtml as plain text, and the movement methods and spans the code names.
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence { }

    public class SpannedString : ISpanned
    {
        readonly string text;

        internal SpannedString(string text) => this.text = text;

        public override string ToString() => text;
    }

    public static class Html
    {
        // Tags are dropped and entities decoded; no spans are kept, since nothing is drawn.
        public static ISpanned FromHtml(string source) => new SpannedString(WebUtility.HtmlDecode(Regex.Replace(source, "<[^>]*>", "")));
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod { }

    public class LinkMovementMethod : IMovementMethod { }
}

namespace Android.Text.Style
{
    public class URLSpan { }
}
