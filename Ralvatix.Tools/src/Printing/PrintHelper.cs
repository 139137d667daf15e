using System.Drawing.Printing;
using System.Windows.Forms;

namespace Ralvatix.Tools.Printing
{
    /// <summary>
    /// Общие диалоги печати: принтер, параметры страницы, предварительный просмотр.
    /// Диалоги изменяют PrinterSettings и DefaultPageSettings документа на месте.
    /// </summary>
    public static class PrintHelper
    {
        /// <summary>
        /// Создает параметры страницы по умолчанию.
        /// </summary>
        public static PageSettings CreatePageSettings()
        {
            return new PageSettings();
        }

        /// <summary>
        /// Показывает диалог выбора и настройки принтера.
        /// </summary>
        /// <returns>true, если пользователь нажал OK.</returns>
        public static bool ShowPrinterSettingsDialog(PrintDocument document)
        {
            return ShowPrinterSettingsDialog(document, null);
        }

        /// <summary>
        /// Показывает диалог выбора и настройки принтера.
        /// </summary>
        /// <returns>true, если пользователь нажал OK.</returns>
        public static bool ShowPrinterSettingsDialog(PrintDocument document, IWin32Window owner)
        {
            using (PrintDialog dialog = new PrintDialog())
            {
                dialog.Document = document;
                dialog.UseEXDialog = true;
                return Show(dialog, owner);
            }
        }

        /// <summary>
        /// Показывает диалог параметров страницы.
        /// </summary>
        /// <returns>true, если пользователь нажал OK.</returns>
        public static bool ShowPageSetupDialog(PrintDocument document)
        {
            return ShowPageSetupDialog(document, null);
        }

        /// <summary>
        /// Показывает диалог параметров страницы.
        /// </summary>
        /// <returns>true, если пользователь нажал OK.</returns>
        public static bool ShowPageSetupDialog(PrintDocument document, IWin32Window owner)
        {
            using (PageSetupDialog dialog = new PageSetupDialog())
            {
                dialog.Document = document;
                return Show(dialog, owner);
            }
        }

        /// <summary>
        /// Показывает окно предварительного просмотра документа.
        /// </summary>
        public static void ShowPrintPreviewDialog(PrintDocument document)
        {
            ShowPrintPreviewDialog(document, null);
        }

        /// <summary>
        /// Показывает окно предварительного просмотра документа.
        /// </summary>
        public static void ShowPrintPreviewDialog(PrintDocument document, IWin32Window owner)
        {
            using (PrintPreviewDialog dialog = new PrintPreviewDialog())
            {
                dialog.Document = document;
                try
                {
                    dialog.ShowDialog(owner);
                }
                catch (InvalidPrinterException exception)
                {
                    ShowPrinterError(owner, exception);
                }
            }
        }

        private static bool Show(CommonDialog dialog, IWin32Window owner)
        {
            try
            {
                return dialog.ShowDialog(owner) == DialogResult.OK;
            }
            catch (InvalidPrinterException exception)
            {
                // Нет установленного принтера: сообщаем и оставляем параметры как были.
                ShowPrinterError(owner, exception);
                return false;
            }
        }

        private static void ShowPrinterError(IWin32Window owner, InvalidPrinterException exception)
        {
            MessageBox.Show(owner, exception.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
