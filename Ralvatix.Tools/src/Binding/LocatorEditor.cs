using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Binding
{
	/// <summary>
	/// Редактор для локаторов.
	/// </summary>
	public class LocatorEditor : UITypeEditor
	{
        private Icon m_OKIcon;
        private Icon m_notFoundIcon;

		/// <summary>
		/// Стиль редактирования в PropertyGrid.
		/// </summary>
		/// <param name="context"></param>
		/// <returns>UITypeEditorEditStyle.None.</returns>
		public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
		{
            return UITypeEditorEditStyle.None;
		}

        /// <summary>
        /// Для того, что бы в PropertyGrid рисовалась иконка.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>.</returns>
        public override Boolean GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Рисует икону для состояния привязки, если привязка
        /// не определена, то иконы не будет.
        /// </summary>
        /// <param name="e">List of parameters. </param>
        public override void PaintValue(PaintValueEventArgs e)
        {
			if (e == null)
			{
				throw new ArgumentNullException("e", Strings.ArgumentNull);
			}

            // The state is checked against the object that owns the property in the grid, which
            // serves as the locator's context.
            LocatorState locatorState = GetLocatorState(e.Value, TypeDescriptorContextHelpers.GetPropertyOwner(e.Context));
            Icon icon = null;

            if (locatorState == LocatorState.Ok)
            {
                // Icons are loaded on first use and kept for the life of this editor.
                if (m_OKIcon == null)
                {
                    m_OKIcon = LR.GetIcon("Ok_small.ico");
                }

                icon = m_OKIcon;
            }

            if (locatorState == LocatorState.Failed)
            {
                if (m_notFoundIcon == null)
                {
                    m_notFoundIcon = LR.GetIcon("exclamation_small.ico");
                }

                icon = m_notFoundIcon;
            }

            if (icon != null)
            {
                // The icon is drawn from the cell's top-left corner and fitted inside the cell
                // bounds.
                e.Graphics.DrawIcon(icon, RectangleUtilities.Inscribe(
                new Rectangle(
                new Point(e.Bounds.X, e.Bounds.Y),
                icon.Size),
                e.Bounds, true));
            }
        }

        /// <summary>
        /// Определяет состояние локатора, в зависимости от состояния 
        /// получается иконка.
        /// </summary>
        /// <param name="value">Объект для проверки.</param>
        /// <param name="context">Контекст.</param>
        /// <returns>Состояние локатора.</returns>
        protected virtual LocatorState GetLocatorState(Object value, Object context)
        {
            Locator locator = value as Locator;
            if (locator == null)
            {
                return LocatorState.None;
            }

            // Every repaint runs a full Find on the locator, so a slow lookup slows down grid
            // painting.
            if (locator.CheckValid(context))
            {
                return LocatorState.Ok;
            }
            return LocatorState.Failed;
        }
	}
}
