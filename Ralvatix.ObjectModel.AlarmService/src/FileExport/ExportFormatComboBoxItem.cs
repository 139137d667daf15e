/*
 * Pairs an export format with the text a combo box displays for it: ToString returns that text,
 * and the format is exposed through the public Format field.
 */
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.FileExport
{
    public class ExportFormatComboBoxItem
    {
        public ExportFormatComboBoxItem(ExportFileFormats format, string name)
        {
            Format = format;
            m_name = name;
        }

        public readonly ExportFileFormats Format;
        private readonly string m_name;

        public override string ToString()
        {
            return m_name;
        }
    }
}
