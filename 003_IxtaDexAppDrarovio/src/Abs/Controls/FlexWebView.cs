/*
 * Turns PostUrl and PostData into a small HTML page whose form posts itself on load, so the
 * WebView opens the URL by POST. A change to either property rebuilds the page through LoadPost.
 * Nothing loads until PostUrl is non-empty and PostData non-null, so the two can be set in either
 * order.
 */
using System.Net;
using System.Text;
using Xamarin.Forms;

namespace Abs.Controls
{
    /// <summary>
    /// WebView that opens PostUrl with an HTTP POST of PostData (form fields "a=1&amp;b=2"): once
    /// both are set it loads a page holding those fields as a form that submits itself.
    /// </summary>
    public class FlexWebView : WebView
    {
        public static readonly BindableProperty PostUrlProperty =
            BindableProperty.Create(nameof(PostUrl), typeof(string), typeof(FlexWebView), null,
                propertyChanged: OnPostChanged);

        public static readonly BindableProperty PostDataProperty =
            BindableProperty.Create(nameof(PostData), typeof(string), typeof(FlexWebView), null,
                propertyChanged: OnPostChanged);

        public string PostUrl
        {
            get { return (string)GetValue(PostUrlProperty); }
            set { SetValue(PostUrlProperty, value); }
        }

        public string PostData
        {
            get { return (string)GetValue(PostDataProperty); }
            set { SetValue(PostDataProperty, value); }
        }

        static void OnPostChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((FlexWebView)bindable).LoadPost();
        }

        void LoadPost()
        {
            // An empty PostData still passes and posts a form with no fields.
            if (string.IsNullOrEmpty(PostUrl) || PostData == null)
                return;

            var html = new StringBuilder();
            html.Append("<html><body onload=\"document.forms[0].submit()\">");
            html.Append("<form method=\"post\" action=\"").Append(WebUtility.HtmlEncode(PostUrl)).Append("\">");
            // Example: "a=1&b=x%20y" gives hidden fields a="1" and b="x y"; names and values are
            // URL-decoded here and HTML-encoded in the page.
            foreach (string pair in PostData.Split('&'))
            {
                // Skips the empty pieces left by "&&" or a trailing "&".
                if (pair.Length == 0)
                    continue;
                int eq = pair.IndexOf('=');
                string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                // A piece without '=' becomes a field with an empty value.
                string value = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
                html.Append("<input type=\"hidden\" name=\"").Append(WebUtility.HtmlEncode(name))
                    .Append("\" value=\"").Append(WebUtility.HtmlEncode(value)).Append("\" />");
            }
            html.Append("</form></body></html>");

            // Replaces any earlier Source, so each change posts again.
            Source = new HtmlWebViewSource { Html = html.ToString() };
        }
    }
}
