using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Ralvatix.Tools.UIBlocks.ColorCustomize.Colors;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Palettes
{
    /// <summary>
    /// Палитра цветов
    /// </summary>
    public class Palette : IEnumerable, ICloneable
    {
        #region Общие поля и свойства
        #region Name
        /// <summary>
        /// Имя палитры
        /// </summary>
        private string name;

        /// <summary>
        /// Имя палитры
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        #endregion

        #region ColorsCount
        /// <summary>
        /// Количество цветов в палитре
        /// </summary>
        public int ColorCount
        {
            get
            {
                return paletteColors.Count;
            }
        }
        #endregion

        #region PaletteColors
        /// <summary>
        /// Цвета палитры
        /// </summary>
        private ArrayList paletteColors = new ArrayList();
        #endregion
        #endregion

        #region Конструкторы
        /// <summary>
        /// Создаёт объект <see cref="Palette"/>
        /// </summary>
        public Palette()
        {
            name = "";
        }

        /// <summary>
        /// Создаёт объект <see cref="Palette"/> с теми же свойствами как и у палитры другой палитры
        /// </summary>
        /// <param name="palette">Параметры палитры которые нужно скопировать</param>
        public Palette(Palette palette)
        {
            // The copy gets its own list but shares the same PaletteColor objects, so editing a
            // color's Name or Color through the copy also changes the source palette.
            name = palette.name;
            foreach (PaletteColor palcol in palette.paletteColors)
                paletteColors.Add(palcol);
        }
        #endregion

        #region Методы
        /// <summary>
        /// Имя и цвет объекта узнаём из переданного по номеру в палитре
        /// </summary>
        public PaletteColor this[int idx]
        {
            get
            {
                return (PaletteColor)paletteColors[idx];
            }
        }

        /// <summary>
        /// Возвращает индекс цвета
        /// </summary>
        public int IndexOf(PaletteColor palcol)
        {
            for (int i = 0; i < paletteColors.Count; i++)
            {
                if (palcol.Equals((PaletteColor)paletteColors[i]))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Добавляет новый цвет в палитру
        /// </summary>
        /// <param name="colorName">Имя цвета</param>
        /// <param name="color">Цвет</param>
        public bool Add(string colorName, Color color)
        {
            return Add(new PaletteColor(colorName, color));
        }

        /// <summary>
        /// Добавляет новый цвет в палитру
        /// </summary>
        public bool Add(PaletteColor palcol)
        {
            // Both the color value and the name must be unique in the palette; a duplicate of
            // either is rejected with false and nothing is added.
            if ((HasColor(palcol.Color))||(HasColorName(palcol.Name)))
                return false;
            paletteColors.Add(palcol);
            return true;
        }

        /// <summary>
        /// Удаляет цвет из палитры
        /// </summary>
        public void Remove(PaletteColor palcol)
        {
            paletteColors.Remove(palcol);
        }

        /// <summary>
        /// Удаляет цвет из палитры
        /// </summary>
        /// <param name="index">Индекс цвета</param>
        public void RemoveAt(int index)
        {
            paletteColors.RemoveAt(index);
        }

        /// <summary>
        /// Ищет цвет в палитре который ближе всего соответствует переданному в качестве параметра. Если палитра
        /// пуста, возвращается null
        /// </summary>
        public PaletteColor GetNearestPaletteColor(Color srcColor)
        {
            // An empty palette returns null rather than throwing, so callers must check the
            // result.
            if (paletteColors.Count == 0)
                return null;
            HsbColor srcHsbColor = ColorConvert.RGBtoHSB((RgbColor)srcColor);
            // Collects every palette color tied at the smallest HSB difference, so the hue pass
            // below can break the tie.
            ArrayList nearestColors = new ArrayList();
            double minValue = Double.MaxValue;
            for (int i = 0; i < paletteColors.Count; i++)
            {
                PaletteColor pc = (PaletteColor)paletteColors[i];
                HsbColor dstHsbColor = ColorConvert.RGBtoHSB((RgbColor)pc.Color);
                double dif = HsbColor.CalcColorDifference(dstHsbColor, srcHsbColor);
                if (dif < minValue)
                {
                    minValue = dif;
                    // A strictly smaller difference discards the earlier ties; an equal one joins
                    // them.
                    nearestColors.Clear();
                    nearestColors.Add(pc);
                }
                else
                    if (dif == minValue)
                        nearestColors.Add(pc);
            }
            PaletteColor result = null;
            double minDif = Double.MaxValue;
            // Among tied colors the one whose hue is closest to the source hue wins; if hues also
            // tie, the earliest in palette order is kept because only a strictly smaller value
            // replaces it.
            for (int i = 0; i < nearestColors.Count; i++)
            {
                PaletteColor pc = (PaletteColor)nearestColors[i];
                // The hue difference wraps around the hue circle, so hues 5 and 355 count as 10
                // apart.
                double dif = Math.Abs(
                    ColorConvert.RGBtoHSB((RgbColor)pc.Color).H - srcHsbColor.H);
                dif = Math.Min(dif, 360 - dif);
                if (dif < minDif)
                {
                    minDif = dif;
                    result = pc;
                }
            }
            return result;
        }

        /// <summary>
        /// Возвращает перечисление цветов в палитре
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // Each call returns a fresh enumerator starting before the first color.
            return new PaletteEnumerator(this);
        }

        #region Clone
        /// <summary>
        /// Создаёт копию данного объекта
        /// </summary>
        public object Clone()
        {
            return new Palette(this);
        }
        #endregion
        #endregion

        #region Поиск
        /// <summary>
        /// Возвращает true, если в палитре есть цвет с данным значением, возвращает false в противном
        /// случае
        /// </summary>
        /// <param name="color">Цвет</param>
        public bool HasColor(Color color)
        {
            foreach (PaletteColor pc in paletteColors)
                if (pc.Color.ToArgb() == color.ToArgb())
                    return true;
            return false;
        }

        /// <summary>
        /// Возвращает true, если в палитре имеется цвет с данным именем, возвращает false в противном
        /// случае
        /// </summary>
        /// <param name="colorName">Имя цвета</param>
        public bool HasColorName(string colorName)
        {
            foreach (PaletteColor pc in paletteColors)
                if (pc.Name == colorName)
                    return true;
            return false;
        }
        #endregion

        #region Перегрузка
        /// <summary>
        /// Проверяет имя цвета на корректность
        /// </summary>
        /// <param name="colorName">Имя цвета</param>
        /// <returns>true, если имя цвета корректно, иначе – false</returns>
        public static bool IsColorNameCorrect(string colorName)
        {
            // Empty or whitespace-only names are rejected; calling this with null throws.
            if (colorName.Trim().Length == 0)
                return false;
            for (int i = 0; i < colorName.Length; i++)
            {
                // Only letters, digits, underscore and space are allowed, so "Dark_Blue 2" passes
                // and "Dark-Blue" fails.
                if (!(Char.IsLetterOrDigit(colorName, i) || colorName[i] == '_' ||
                    colorName[i] == ' '))
                    return false;
            }
            return true;
        }

        #region ParseHexDigit
        /// <summary>
        /// Преобразует шестнадцатеричный символ в число
        /// </summary>
        /// <param name="hex">Шестнадцатиричный символ</param>
        /// <returns>Целое число, получаемое из заданного шестнадцатеричного символа</returns>
        private int ParseHexDigit(char hex)
        {
            // Lower- and upper-case hex letters both map to 10..15, e.g. 'c' and 'C' give 12.
            if ((hex >= 'a') && (hex <= 'f'))
                return hex - 'a' + 10;
            if ((hex >= 'A') && (hex <= 'F'))
                return hex - 'A' + 10;
            // Any other character goes to Int32.Parse, so a non-digit throws FormatException.
            return Int32.Parse(hex.ToString());
        }
        #endregion

        /// <summary>
        /// Возвращает имя палитры
        /// </summary>
        public override string ToString()
        {
            return name;
        }
        #endregion
    }

    /// <summary>
    /// Енумератор для перебора всех цветов в палитре
    /// </summary>
    public class PaletteEnumerator : IEnumerator
    {
        #region Конструктор
        /// <summary>
        /// Создаёт объект класса <see cref="PaletteEnumerator"/>
        /// </summary>
        /// <param name="palette">Палитра</param>
        public PaletteEnumerator(Palette palette)
        {
            this.palette = palette;
        }
        #endregion

        #region Общие поля и свойства
        #region Палитра
        /// <summary>
        /// Палитра
        /// </summary>
        private Palette palette;
        #endregion

        #region Номер цвета
        /// <summary>
        /// Номер цвета
        /// </summary>
        private int curColorNum = -1;
        #endregion
        #endregion

        #region Методы
        /// <summary>
        /// Возвращает текущий цвет в палитре
        /// </summary>
        public object Current
        {
            get
            {
                // An index of -1 or past the end makes ArrayList throw
                // ArgumentOutOfRangeException, turned here into InvalidOperationException as
                // IEnumerator requires.
                try
                {
                    return palette[curColorNum];
                }
                catch (ArgumentOutOfRangeException)
                {
                    throw new System.InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Переходит к следующему цвету в палитре, если таковой цвет есть
        /// </summary>
        public bool MoveNext()
        {
            // The enumerator keeps no snapshot; adding or removing colors during enumeration
            // changes what it visits.
            curColorNum++;
            return (curColorNum < palette.ColorCount);
        }

        /// <summary>
        /// Устанавливает перечислитель в начало
        /// </summary>
        public void Reset()
        {
            curColorNum = -1;
        }
        #endregion
    }
}
