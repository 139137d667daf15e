/*
 * Wraps each System.Drawing.Font constructor so that a failed construction returns DefaultFont
 * instead of throwing. Each overload passes its arguments through unchanged, and any exception
 * from the constructor is caught and replaced by the shared fallback, so callers always get a Font
 * back. A fallback result is the same DefaultFont object every time, not a new font, so every
 * caller that hits a failure shares that one instance.
 */
using System;
using System.Drawing;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    public static class FontHelper
    {
        /// <summary>
        /// Read once from SystemFonts.DefaultFont when the class is first used; as a writable
        /// static field, assigning it changes the fallback for every later failure.
        /// </summary>
        public static Font DefaultFont = SystemFonts.DefaultFont;

        /// <summary>
        /// For example, CreateFont("Arial", 0f) returns DefaultFont, because the Font constructor
        /// rejects an emSize of zero or less with an ArgumentException.
        /// </summary>
        public static Font CreateFont(String familyName, float emSize)
        {
            try
            {
                return new Font(familyName, emSize);
            }
            catch (Exception)
            {
                return DefaultFont;
            }
        }

        /// <summary>
        /// A null family makes the constructor throw, so the result is DefaultFont.
        /// </summary>
        public static Font CreateFont(FontFamily familyName, float emSize)
        {
            try
            {
                return new Font(familyName, emSize);
            }
            catch (Exception)
            {
                return DefaultFont;
            }
        }

        public static Font CreateFont(String familyName, float emSize, GraphicsUnit unit)
        {
            try
            {
                return new Font(familyName, emSize, unit);
            }
            catch (Exception)
            {
                return DefaultFont;
            }
        }

        public static Font CreateFont(FontFamily familyName, float emSize, GraphicsUnit unit)
        {
            try
            {
                return new Font(familyName, emSize, unit);
            }
            catch (Exception)
            {
                return DefaultFont;
            }
        }

        /// <summary>
        /// When the family does not support the requested style, the constructor throws and
        /// DefaultFont is returned instead of a font in another style.
        /// </summary>
        public static Font CreateFont(String familyName, float emSize, FontStyle style)
        {
            try
            {
                return new Font(familyName, emSize, style);
            }
            catch (Exception)
            {
                return DefaultFont;
            }
        }

        public static Font CreateFont(FontFamily familyName, float emSize, FontStyle style)
        {
            try
            {
                return new Font(familyName, emSize, style);
            }
            catch (Exception)
            {
                return DefaultFont;
            }
        }

        public static Font CreateFont(String familyName, float emSize, FontStyle style, GraphicsUnit unit)
        {
            try
            {
                return new Font(familyName, emSize, style, unit);
            }
            catch (Exception)
            {
                return DefaultFont;
            }
        }

        public static Font CreateFont(FontFamily familyName, float emSize, FontStyle style, GraphicsUnit unit)
        {
            try
            {
                return new Font(familyName, emSize, style, unit);
            }
            catch (Exception)
            {
                return DefaultFont;
            }
        }

        /// <summary>
        /// gdiCharSet is passed to GDI as the character set; its value is not checked here.
        /// </summary>
        public static Font CreateFont(String familyName, float emSize, FontStyle style, GraphicsUnit unit, Byte gdiCharSet)
        {
            try
            {
                return new Font(familyName, emSize, style, unit, gdiCharSet);
            }
            catch (Exception)
            {
                return DefaultFont;
            }
        }

        public static Font CreateFont(String familyName, float emSize, FontStyle style, GraphicsUnit unit, Byte gdiCharSet, Boolean gdiVerticalFont)
        {
            try
            {
                return new Font(familyName, emSize, style, unit, gdiCharSet, gdiVerticalFont);
            }
            catch (Exception)
            {
                return DefaultFont;
            }
        }

        /// <summary>
        /// Copies the family, size and unit of prototype with the new style; a null prototype or a
        /// style the family lacks makes the constructor throw, and DefaultFont is returned.
        /// </summary>
        public static Font CreateFont(Font prototype, FontStyle style)
        {
            try
            {
                return new Font(prototype, style);
            }
            catch (Exception)
            {
                return DefaultFont;
            }
        }
    }
}
