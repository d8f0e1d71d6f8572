/*
 * Writes small but valid PDF files: one A4 page with a bold title, lines of Helvetica text
 * (wrapped, cut at the foot of the page) and optionally some drawing operators of the caller's.
 * Text is written in WinAnsiEncoding, so characters beyond Latin-1 become '?'.
 */
using System.Globalization;
using System.Text;

namespace Norrilin.Stubs.Server
{
    public static class PdfWriter
    {
        const int PageWidth = 595;
        const int PageHeight = 842;
        const int Margin = 50;
        const int Leading = 15;
        const int WrapAt = 88;

        /// <summary>
        /// The text starts under the title and stops bottomReserved points above the bottom margin;
        /// extraOperators (PDF page coordinates, points from the bottom left) are drawn after it,
        /// in that reserved space.
        /// </summary>
        public static byte[] Create(string title, IEnumerable<string> lines, string extraOperators = "", int bottomReserved = 0)
        {
            var content = new StringBuilder();
            content.Append("BT /F2 16 Tf ").Append(Margin).Append(' ').Append(PageHeight - Margin - 10)
                   .Append(" Td (").Append(Escape(title)).Append(") Tj ET\n");

            var wrapped = lines.SelectMany(Wrap).ToList();
            var room = (PageHeight - 2 * Margin - 40 - bottomReserved) / Leading;
            if (wrapped.Count > room)
                wrapped = wrapped.Take(room - 1).Append("...").ToList();

            content.Append("BT /F1 11 Tf ").Append(Leading).Append(" TL ").Append(Margin).Append(' ')
                   .Append(PageHeight - Margin - 40).Append(" Td\n");
            foreach (var line in wrapped)
                content.Append('(').Append(Escape(line)).Append(") Tj T*\n");
            content.Append("ET\n");
            content.Append(extraOperators);

            var body = Encoding.Latin1.GetBytes(content.ToString());
            var objects = new List<byte[]>
            {
                Ascii("<< /Type /Catalog /Pages 2 0 R >>"),
                Ascii("<< /Type /Pages /Kids [3 0 R] /Count 1 >>"),
                Ascii($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {PageWidth} {PageHeight}] " +
                      "/Resources << /Font << /F1 5 0 R /F2 6 0 R >> >> /Contents 4 0 R >>"),
                Concat(Ascii($"<< /Length {body.Length} >>\nstream\n"), body, Ascii("\nendstream")),
                Ascii("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"),
                Ascii("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Bold /Encoding /WinAnsiEncoding >>"),
                Concat(Ascii("<< /Title ("), Encoding.Latin1.GetBytes(Escape(title)), Ascii(") /Producer (Norrilin stub server) >>"))
            };

            using var pdf = new MemoryStream();
            Write(pdf, Ascii("%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n"));
            var offsets = new List<long>();
            for (var i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Position);
                Write(pdf, Ascii($"{i + 1} 0 obj\n"));
                Write(pdf, objects[i]);
                Write(pdf, Ascii("\nendobj\n"));
            }
            var xref = pdf.Position;
            var table = new StringBuilder();
            table.Append("xref\n0 ").Append(objects.Count + 1).Append('\n');
            table.Append("0000000000 65535 f \n");
            foreach (var offset in offsets)
                table.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            table.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R /Info 7 0 R >>\n");
            table.Append("startxref\n").Append(xref).Append("\n%%EOF\n");
            Write(pdf, Ascii(table.ToString()));
            return pdf.ToArray();
        }

        static IEnumerable<string> Wrap(string line)
        {
            if (line.Length <= WrapAt)
            {
                yield return line;
                yield break;
            }
            var rest = line;
            while (rest.Length > WrapAt)
            {
                var cut = rest.LastIndexOf(' ', WrapAt);
                if (cut <= 0)
                    cut = WrapAt;
                yield return rest.Substring(0, cut);
                rest = rest.Substring(cut).TrimStart();
            }
            yield return rest;
        }

        static string Escape(string text)
        {
            var sb = new StringBuilder();
            foreach (var c in text)
            {
                if (c == '\\' || c == '(' || c == ')')
                    sb.Append('\\').Append(c);
                else if (c < 32 || c > 255)
                    sb.Append('?');
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        static byte[] Ascii(string text) => Encoding.Latin1.GetBytes(text);

        static byte[] Concat(params byte[][] parts) => parts.SelectMany(p => p).ToArray();

        static void Write(Stream stream, byte[] bytes) => stream.Write(bytes, 0, bytes.Length);
    }
}
