using System;
using System.Drawing;
using Ralvatix.Tools.UIBlocks.ColorCustomize.Colors;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Palettes
{
    /// <summary>
    /// Описывает цвет палитры
    /// </summary>
    public class PaletteColor : ICloneable
    {
        #region Пустой элемент
        /// <summary>
        /// Пустой элемент
        /// </summary>
        public static readonly PaletteColor Empty = new PaletteColor(null, Color.Empty);
        #endregion

        #region Поля и свойства
        #region Name
        /// <summary>
        /// Имя цвета
        /// </summary>
        private string name;

        /// <summary>
        /// Имя цвета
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

        #region Color
        /// <summary>
        /// Цвет палитры
        /// </summary>
        private Color color;

        /// <summary>
        /// Цвет палитры
        /// </summary>
        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }
        #endregion
        #endregion

        #region Конструкторы
        /// <summary>
        /// Создаёт новый объект класса <see cref="PaletteColor"/> c заданным именем и цветом
        /// </summary>
        /// <param name="name">Имя цвета</param>
        /// <param name="color">Цвет</param>
        public PaletteColor(string name, Color color)
        {
            this.name = name;
            this.color = color;
        }

        /// <summary>
        /// Создаёт новый объект класса <see cref="PaletteColor"/> с теми же свойствами, что и переданный
        /// объект
        /// </summary>
        /// <param name="palcol">Объекта <see cref="PaletteColor"/> с параметрами, которые нужно
        /// скопировать</param>
        public PaletteColor(PaletteColor palcol)
        {
            name = palcol.name;
            color = palcol.color;
        }
        #endregion

        #region Общие методы
        /// <summary>
        /// Возвращает true, если объект не содержит цвет
        /// </summary>
        public bool IsEmpty()
        {
            // Empty has a null name and Color.Empty, so a color only counts as empty when both
            // match.
            return this.Equals(PaletteColor.Empty);
        }

        /// <summary>
        /// Вычисляет хэш-код на основе имени и цвета
        /// </summary>
        public override int GetHashCode()
        {
            // A null name, as in Empty, contributes zero to the hash.
            return (name == null ? 0 : name.GetHashCode()) ^ color.GetHashCode();
        }

        /// <summary>
        /// Определяет эквивалентность объектов
        /// </summary>
        public override bool Equals(object obj)
        {
            PaletteColor palCol = obj as PaletteColor;
            if (palCol == null)
                return false;
            // The name comparison tolerates nulls, so Equals works on Empty.
            return (name == palCol.name) && (color == palCol.color);
        }

        /// <summary>
        /// Возвращает имя цвета
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        #region Clone
        /// <summary>
        /// Создаёт копию данного объекта
        /// </summary>
        public object Clone()
        {
            return new PaletteColor(this);
        }
        #endregion
        #endregion

        #region Методы для работы с именами
        #region GenerateDefaultName
        /// <summary>
        /// Сгенерировать имя по-умолчанию для заданного цвета
        /// </summary>
        public static string GenerateDefaultName(Color clr)
        {
            // Gives a readable default name, e.g. opaque pure red becomes "A255 R255 G0 B0".
            return string.Format("A{0} R{1} G{2} B{3}",
                clr.A, clr.R, clr.G, clr.B);
        }
        #endregion
        #endregion
    }
}
