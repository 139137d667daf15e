// Part of the Microsoft.Reporting.WinForms stand-in: writes one page of text lines as an enhanced metafile
// (EMF header, one EMR_EXTTEXTOUTW record per line, EMR_EOF), the page format the print path plays back.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Microsoft.Reporting.WinForms
{
    internal static class EmfWriter
    {
        private const int Dpi = 96;

        public static void Write(Stream stream, List<string> lines, DeviceInfo info)
        {
            int width = (int)(info.PageWidth * Dpi), height = (int)(info.PageHeight * Dpi);
            MemoryStream body = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(body);
            int records = 0;
            int y = (int)(info.MarginTop * Dpi), x = (int)(info.MarginLeft * Dpi);
            // Each line becomes one text record at a fixed position, every character advanced 7
            // device units, with no font record written; the real report renderer's EMF pages draw
            // the report's layout with its fonts.
            foreach (string line in lines)
            {
                byte[] text = Encoding.Unicode.GetBytes(line);
                int textSize = (text.Length + 3) / 4 * 4;
                int size = 76 + textSize + 4 * line.Length;
                writer.Write(84); // EMR_EXTTEXTOUTW
                writer.Write(size);
                WriteRect(writer, x, y, width, y + (int)(DeviceInfo.LineHeight * Dpi));
                writer.Write(1); // GM_COMPATIBLE
                writer.Write(1f);
                writer.Write(1f);
                writer.Write(x);
                writer.Write(y);
                writer.Write(line.Length);
                writer.Write(76);
                writer.Write(0);
                WriteRect(writer, 0, 0, -1, -1);
                writer.Write(76 + textSize);
                writer.Write(text);
                writer.Write(new byte[textSize - text.Length]);
                for (int i = 0; i < line.Length; i++)
                {
                    writer.Write(7);
                }
                records++;
                y += (int)(DeviceInfo.LineHeight * Dpi);
            }
            writer.Write(14); // EMR_EOF
            writer.Write(20);
            writer.Write(0);
            writer.Write(16);
            writer.Write(20);
            records++;

            BinaryWriter output = new BinaryWriter(stream);
            output.Write(1); // EMR_HEADER
            output.Write(88);
            WriteRect(output, 0, 0, width - 1, height - 1);
            WriteRect(output, 0, 0, (int)(info.PageWidth * 2540), (int)(info.PageHeight * 2540));
            output.Write(0x464D4520);
            output.Write(0x10000);
            output.Write((int)(88 + body.Length));
            output.Write(records + 1);
            output.Write((short)1);
            output.Write((short)0);
            output.Write(0);
            output.Write(0);
            output.Write(0);
            output.Write(width);
            output.Write(height);
            output.Write((int)(info.PageWidth * 25.4f));
            output.Write((int)(info.PageHeight * 25.4f));
            output.Flush();
            body.WriteTo(stream);
        }

        private static void WriteRect(BinaryWriter writer, int left, int top, int right, int bottom)
        {
            writer.Write(left);
            writer.Write(top);
            writer.Write(right);
            writer.Write(bottom);
        }
    }
}
