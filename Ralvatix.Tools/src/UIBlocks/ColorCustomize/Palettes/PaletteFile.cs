using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Text.RegularExpressions;
using System.Drawing;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Palettes
{
    /// <summary>
    /// Класс для работы с палитрами (загрузка и сохранение)
    /// </summary>
    class PaletteFile
    {
        #region Конструктор
        /// <summary>
        /// Создаёт объект класса <see cref="PaletteFile"/>
        /// </summary>
        private PaletteFile()
        {
        }
        #endregion

        #region Названия элементов и атрибутов
        /// <summary>
        /// Имена элементов и атрибутов используемых в xml-палитре 
        /// </summary>
        sealed class XmlPaletteNames
        {
            /// <summary>
            /// Корневой элемент
            /// </summary>
            public static string RootElement = "Palette";

            /// <summary>
            /// Имя палитры
            /// </summary>
            public static string RootNameAttr = "name";

            /// <summary>
            /// Элемент, хранящий информацию о цвете
            /// </summary>
            public static string ColorElement = "Color";

            /// <summary>
            /// Атрибут, хранящий имя цвета
            /// </summary>
            public static string ColorNameAttr = "name";

            /// <summary>
            /// Атрибут, хранящий ARGB цвета
            /// </summary>
            public static string ColorArgbAttr = "argb";
        }
        #endregion

        #region Методы
        #region Загрузка

        /// <summary>
        /// Загружает палитру
        /// </summary>
        /// <param name="filename">Имя файла, содержащего палитру</param>
        public static Palette Load(string filename)
        {
            StreamReader paletteReader = null;
            try
            {
                // The reader is assigned inside the call so the finally block can close it even if
                // loading fails.
                return Load(paletteReader = new StreamReader(filename));
            }
            finally
            {
                if (paletteReader != null)
                    paletteReader.Close();
            }
        }

        /// <summary>
        /// Загружает палитру
        /// </summary>
        /// <param name="source">Поток, содержащий палитру</param>
        public static Palette Load(Stream source)
        {
            // The StreamReader is not closed here, so the caller still owns and closes the stream.
            return Load(new StreamReader(source));
        }

        /// <summary>
        /// Загружает палитру
        /// </summary>
        /// <param name="source">Объект <see cref="TextReader"/>, связанный с источник</param>
        public static Palette Load(TextReader source)
        {
            return LoadSource(source.ReadToEnd());
        }

        /// <summary>
        /// Загружает палитру из строки
        /// </summary>
        /// <param name="source">Строка, содержащая палитру</param>
        public static Palette LoadSource(string source)
        {
            // Schema validation runs first so structural errors become InvalidFileFormatException
            // before any parsing.
            if (!new PaletteFile().Validate(source))
                throw new InvalidFileFormatException();
            Palette result = new Palette();
            try
            {
                XmlDocument palette = new XmlDocument();
                palette.Load(new StringReader(source));
                XmlNode rootNode = palette.DocumentElement;
                result.Name = rootNode.Attributes[PaletteFile.XmlPaletteNames.RootNameAttr].Value;
                XmlNodeList colors = rootNode.ChildNodes;
                // Add returns false for a duplicate color or name and the result is ignored, so
                // later duplicates in the file are silently dropped.
                foreach (XmlNode color in colors)
                    result.Add(
                        color.Attributes[PaletteFile.XmlPaletteNames.ColorNameAttr].Value,
                        ParseArgbFromString(color.Attributes[PaletteFile.XmlPaletteNames.ColorArgbAttr].Value));
            }
            catch
            {
                // Any failure while reading, including a bad ARGB string, is reported as the same
                // InvalidFileFormatException.
                throw new InvalidFileFormatException();
            }
            return result;
        }
        #endregion

        #region Сохранение
        /// <summary>
        /// Сохраняет палитру
        /// </summary>
        /// <param name="palette">Палитра</param>
        /// <param name="filename">Имя файла</param>
        public static void Save(Palette palette, string filename)
        {
            XmlTextWriter saver = null;
            try
            {
                // A null encoding makes the writer use UTF-8; an existing file is overwritten.
                saver = new XmlTextWriter(filename, null);
                saver.Formatting = Formatting.Indented;
                saver.WriteStartDocument();
                saver.WriteStartElement(PaletteFile.XmlPaletteNames.RootElement);
                saver.WriteAttributeString(PaletteFile.XmlPaletteNames.RootNameAttr, palette.Name);
                foreach (PaletteColor palcol in palette)
                {
                    saver.WriteStartElement(PaletteFile.XmlPaletteNames.ColorElement);
                    saver.WriteAttributeString(PaletteFile.XmlPaletteNames.ColorNameAttr, palcol.Name);
                    saver.WriteAttributeString(PaletteFile.XmlPaletteNames.ColorArgbAttr,
                        ConvertArgbToString(palcol.Color));
                    saver.WriteEndElement();
                }
                saver.WriteEndElement();
            }
            finally
            {
                // Close flushes the writer, so the file is complete only once this runs.
                if (saver != null)
                    saver.Close();
            }
        }
        #endregion

        #region Проверка файла
        /// <summary>
        /// Проверяет файл палитры на корректность
        /// </summary>
        public static bool ValidateFile(string filename)
        {
            StreamReader fileReader = null;
            try
            {
                fileReader = new StreamReader(filename);
                string file = fileReader.ReadToEnd();
                return new PaletteFile().Validate(file);
            }
            finally
            {
                if (fileReader != null)
                    fileReader.Close();
            }
        }

        #region Общие поля и свойства
        /// <summary>
        /// Валидность документа
        /// </summary>
        private bool isDocumentValid;
        #endregion

        #region Методы
        /// <summary>
        /// Проверяет источник на соответствие формату XML-файла, хранящего палитру
        /// </summary>
        /// <param name="source">Источник</param>
        /// <returns>true, если источник соответствует формату XML-файла, хранящего палитру, иначе false</returns>
        private bool Validate(string source)
        {
            // A new PaletteFile instance is used per validation because the callback records its
            // result in the isDocumentValid field.
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            StringReader paletteXsd = new StringReader(PaletteResources.ValidatePalette_xsd);
            XmlReader reader = new XmlTextReader(paletteXsd);
            schemaSet.Add("", reader);
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas = schemaSet;
            settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);
            XmlReader documentReader = XmlReader.Create(new StringReader(source), settings);
            // Reset before reading; the callback clears it on the first schema error or warning.
            isDocumentValid = true;
            try
            {
                // Reading stops as soon as the flag goes false, so only the first problem is
                // needed.
                while (documentReader.Read() && isDocumentValid)
                {
                }
            }
            catch
            {
                // Malformed XML throws from Read instead of raising the callback, so an exception
                // also means invalid.
                return false;// если в документе какие-либо проблемы процесс валидации прерывается
                // и генерируется XmlException
            }
            finally
            {
                if (documentReader != null)
                    documentReader.Close();
            }
            return isDocumentValid;
        }

        /// <summary>
        /// Обработчик ошибок и предупреждений при проверке на валидность
        /// </summary>
        private void ValidationCallBack(object sender, ValidationEventArgs e)
        {
            // Warnings as well as errors mark the document invalid.
            isDocumentValid = false;
        }
        #endregion
        #endregion

        #region Вспомогательные методы
        /// <summary>
        /// Преобразует строку типа "123;12;12;255" в цвет ARGB
        /// Параметры в строке подаются в следующем порядке: A; R; G; B
        /// </summary>
        /// <param name="argb">Строка в формате: число;число;число;число</param>
        /// <returns>Цвет ARGB</returns>
        private static Color ParseArgbFromString(string argb)
        {
            // Anchored at both ends so only exactly four semicolon-separated non-negative integers
            // match, e.g. "255;12;12;200".
            string pattern = @"\A(\d+);(\d+);(\d+);(\d+)\z";
            Regex regex = new Regex(pattern);
            int a, r, g, b;
            try
            {
                Match cololArgb = regex.Match(argb);
                // If the pattern does not match, the groups are empty and Int32.Parse throws,
                // which becomes FormatException.
                a = Int32.Parse(cololArgb.Groups[1].Value);
                r = Int32.Parse(cololArgb.Groups[2].Value);
                g = Int32.Parse(cololArgb.Groups[3].Value);
                b = Int32.Parse(cololArgb.Groups[4].Value);
                // Each component must be within 0..255; the pattern excludes negatives, this check
                // the upper limit.
                if ((a > 255) || (r > 255) || (g > 255) || (b > 255))
                    throw new FormatException();
            }
            catch
            {
                throw new FormatException();
            }
            return Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Преобразует цвет в строку типа "123;12;12;255"
        /// Параметры в строке подаются в следующем порядке: A; R; G; B
        /// </summary>
        /// <param name="color">Цвет</param>
        /// <returns>Строка в формате: число;число;число;число</returns>
        private static string ConvertArgbToString(Color color)
        {
            // Writes A;R;G;B, the same order ParseArgbFromString reads, so a saved palette loads
            // back unchanged.
            return string.Format("{0};{1};{2};{3}",
                color.A, color.R, color.G, color.B);
        }
        #endregion
        #endregion
    }
}
