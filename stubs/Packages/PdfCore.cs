// Stand-in for the PDF library PdfCore (HTML or a web page to PDF), with the members 001 calls:
// Document.CreatePdfFromUrlOrHtmlString(s).ToBytes(). It takes an http(s) URL (the page is fetched) or an HTML
// string, turns the HTML into plain text lines and writes them as a small PDF (A4, Helvetica) with hand-written
// PDF text operators. Anything that is neither a URL nor HTML gives null, as no document.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;

namespace PdfCore
{
    public class Document
    {
        const int PageWidth = 595, PageHeight = 842, Margin = 50, FontSize = 11, Leading = 14, LineChars = 90;

        readonly List<string> lines;

        Document(List<string> lines)
        {
            this.lines = lines;
        }

        public static Document CreatePdfFromUrlOrHtmlString(string urlOrHtml)
        {
            if (string.IsNullOrWhiteSpace(urlOrHtml))
                return null;
            var text = urlOrHtml.Trim();
            if (Uri.TryCreate(text, UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                using (var client = new HttpClient())
                    text = client.GetStringAsync(uri).GetAwaiter().GetResult();
            }
            else if (!Regex.IsMatch(text, @"<\s*[a-zA-Z!/][^>]*>"))
                return null;
            return new Document(HtmlToLines(text));
        }

        static List<string> HtmlToLines(string html)
        {
            var text = Regex.Replace(html, @"<(script|style|head)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<!--.*?-->", "", RegexOptions.Singleline);
            text = Regex.Replace(text, @"<\s*(br|/p|/div|/tr|/li|/h[1-6]|/table|/title)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<\s*(td|th)\b[^>]*>", " ", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", "");
            text = WebUtility.HtmlDecode(text);
            var result = new List<string>();
            foreach (var raw in text.Split('\n'))
            {
                var line = Regex.Replace(raw, @"\s+", " ").Trim();
                if (line.Length == 0)
                {
                    if (result.Count > 0 && result[result.Count - 1].Length > 0)
                        result.Add("");
                    continue;
                }
                while (line.Length > LineChars)
                {
                    int cut = line.LastIndexOf(' ', LineChars);
                    if (cut <= 0)
                        cut = LineChars;
                    result.Add(line.Substring(0, cut).TrimEnd());
                    line = line.Substring(cut).TrimStart();
                }
                result.Add(line);
            }
            return result;
        }

        public byte[] ToBytes()
        {
            int linesPerPage = (PageHeight - 2 * Margin) / Leading;
            var pages = new List<List<string>>();
            for (int i = 0; i < lines.Count || pages.Count == 0; i += linesPerPage)
                pages.Add(lines.GetRange(Math.Min(i, lines.Count), Math.Max(0, Math.Min(linesPerPage, lines.Count - i))));

            // Objects: 1 catalog, 2 page tree, 3 font, then a page and its content stream for each page.
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                null,
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            var kids = new List<string>();
            foreach (var page in pages)
            {
                int pageNo = objects.Count + 1;
                kids.Add(pageNo + " 0 R");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + PageWidth + " " + PageHeight + "] "
                    + "/Resources << /Font << /F1 3 0 R >> >> /Contents " + (pageNo + 1) + " 0 R >>");
                var content = new StringBuilder();
                content.Append("BT\n/F1 ").Append(FontSize).Append(" Tf\n").Append(Leading).Append(" TL\n")
                    .Append(Margin).Append(' ').Append(PageHeight - Margin - FontSize).Append(" Td\n");
                foreach (var line in page)
                    content.Append('(').Append(Escape(line)).Append(") Tj T*\n");
                content.Append("ET");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }
            objects[1] = "<< /Type /Pages /Kids [" + string.Join(" ", kids) + "] /Count " + pages.Count + " >>";

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n")
                .Append(xref).Append("\n%%EOF\n");

            // Every character is one byte (Latin-1, which WinAnsi matches from 0xA0 up), so lengths and offsets
            // counted in characters are byte counts.
            var bytes = new byte[pdf.Length];
            for (int i = 0; i < pdf.Length; i++)
                bytes[i] = (byte)pdf[i];
            return bytes;
        }

        static string Escape(string line)
        {
            var escaped = new StringBuilder();
            foreach (char c in line)
            {
                if (c == '\\' || c == '(' || c == ')')
                    escaped.Append('\\').Append(c);
                else if ((c >= ' ' && c <= '~') || (c >= '\u00A0' && c <= '\u00FF'))
                    escaped.Append(c);
                else
                    escaped.Append('?');
            }
            return escaped.ToString();
        }
    }
}
