// The policy documents of the back-end stand-in: a one-page PDF written by hand (PDF text operators, the standard
// Helvetica font, no library) from the summary sections of a quote or policy.
using System.Globalization;
using System.Text;

namespace Backend;

public static class PolicyPdf
{
    public static byte[] Make(string title, IEnumerable<QuoteSection> sections)
    {
        var text = new StringBuilder("BT\n/F1 16 Tf\n50 790 Td\n18 TL\n");
        text.Append($"({Escape(title)}) Tj\n/F1 10 Tf\n14 TL\n");
        foreach (var section in sections)
        {
            text.Append("T*\n/F2 11 Tf\n").Append($"({Escape(section.SectionName)}) '\n/F1 10 Tf\n");
            foreach (var line in section.Summary)
                text.Append($"({Escape(line.Caption + ": " + line.Value)}) '\n");
        }
        text.Append("ET\n");

        var content = Encoding.ASCII.GetBytes(text.ToString());
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R /F2 5 0 R >> >> /Contents 6 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Bold >>",
            $"<< /Length {content.Length} >>\nstream\n{Encoding.ASCII.GetString(content)}endstream",
        };
        return Write(objects);
    }

    /// The PDF file of the objects (ASCII, object 1 the catalog): header, numbered objects, cross-reference table, trailer.
    public static byte[] Write(string[] objects)
    {
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) pdf.Append(o.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    /// PDF string escapes; what WinAnsi plain ASCII cannot show becomes '?'.
    static string Escape(string s) => new string((s ?? "").Select(c => c is >= ' ' and <= '~' ? c : '?').ToArray())
        .Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
}
