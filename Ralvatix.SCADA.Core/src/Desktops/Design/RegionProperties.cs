/*
 * Backs a property grid for one desktop region by wrapping the region's editor control and its
 * owning DesktopControl, exposing the region's id, color, presentation locator and mnemo-name
 * option. Setting Color or PresentationLocator, or changing ShowMnemoName to a new value, sets
 * DesktopControl.IsDirty. The hidden IsActiveShowMnemo flag feeds the DynamicPropertyFilter on
 * ShowMnemoName, so that option is offered only while the flag is true. The flag follows whether a
 * locator is set, but any assignment made while ShowMnemoName is on forces it true.
 */
namespace Ralvatix.SCADA.Core.Desktops.Design
{
    using System;
    using System.Drawing;
    using System.Drawing.Design;
    using System.ComponentModel;

    using Ralvatix.Tools;
    using Ralvatix.Tools.PropertyGridCustomize;

    using Ralvatix.SCADA.Core.Resources;

    using PresentationLocatorEditor = Ralvatix.ObjectModel.Binding.Design.AbsolutePresentationLocatorEditor;

    internal class RegionProperties : BaseProperties
    {
        #region Fields
        /// <summary>
        /// Fallback id, created once per instance and returned only when the desktop reports no id
        /// for the control.
        /// </summary>
        private readonly Guid m_id = Guid.NewGuid();

        private Color m_color;

        private bool m_showMnemoName;

        private bool m_isActiveShowMnemo;
        #endregion

        #region Constructor
        public RegionProperties(DesktopControl desktop, System.Windows.Forms.Control editor, Color color, 
                                bool isShowMnemoName, bool isActiveShowMnemoName) : base(desktop, editor)
        {
            // Stored before IsActiveShowMnemo is assigned because that setter reads it: with
            // isShowMnemoName true, the flag ends true even when there is no locator.
            m_showMnemoName = isShowMnemoName;
            IsActiveShowMnemo = isActiveShowMnemoName;
            m_color = color;
            if (((DesktopRegionEditorControl)Control).PresentationLocator == null)
            {
                IsActiveShowMnemo = false;
            }
        }
        #endregion

        #region Properties
        [SortIndex(100)]
        [LCategory("MainCategory")]
        [LDisplayName("Id")]
        [LDescription("RegionIdDescription")]
        public Guid Id
        {
            get { 
                // Guid.Empty from the desktop is treated as no id, so the instance's own fallback
                // id is returned.
                var id = DesktopControl.QueryRegionIdFromControl(Control);
                if (id != Guid.Empty)
                {
                    return id;
                }
                return m_id;
            }
        }
        [SortIndex(10)]
        [LCategory("MainCategory")]
        [LDisplayName("RegionColor")]
        [LDescription("RegionColorDescription")]
        public Color Color
        {
            get { return m_color; }
            set
            {
                m_color = value;
                // Marks the desktop dirty on every assignment, even when the color is unchanged,
                // unlike ShowMnemoName.
                DesktopControl.IsDirty = true;
            }
        }

        [SortIndex(20)]
        [LCategory("MainCategory")]
        [LDisplayName("PresentationLocator")]
        [LDescription("PresentationLocatorDescription")]
        [Editor(typeof(PresentationLocatorEditor), typeof(UITypeEditor))]
        public Ralvatix.ObjectModel.Binding.PresentationLocator PresentationLocator
        {
            // The locator is kept on the editor control, which must be a
            // DesktopRegionEditorControl, and not in this object.
            get { return ((DesktopRegionEditorControl)Control).PresentationLocator; }
            set
            {
                if (((DesktopRegionEditorControl)Control).PresentationLocator == null) {
                    IsActiveShowMnemo = true;
                }
                // The new locator is stored first, so the flag's setter checks it.
                ((DesktopRegionEditorControl)Control).PresentationLocator = value;
                // Example: a null locator leaves the flag false unless ShowMnemoName is on, and
                // any non-null locator leaves it true.
                IsActiveShowMnemo = !(value == null);
                DesktopControl.IsDirty = true;
            }
        }

        [SortIndex(30)]
        [LCategory("MainCategory")]
        [LDisplayName("ShowMnemoName")]
        [LDescription("ShowMnemoNameDescription")]
        [DynamicPropertyFilter("IsActiveShowMnemo", "True")]
        public bool ShowMnemoName
        {
            get { return m_showMnemoName; }
            set
            {
                // Skipping equal values keeps an unchanged toggle from marking the desktop dirty.
                if (m_showMnemoName == value) return;
                m_showMnemoName = value;
                DesktopControl.IsDirty = true;
            }
        }

        [Browsable(false)]
        public bool IsActiveShowMnemo
        {
            get { return m_isActiveShowMnemo; }
            // The requested value is overridden in order: no locator forces false, then
            // ShowMnemoName being on forces true, so ShowMnemoName wins when both apply.
            set 
            {
                m_isActiveShowMnemo = value;
                if (PresentationLocator == null)
                {
                    m_isActiveShowMnemo = false;
                }
                if (m_showMnemoName) {
                    m_isActiveShowMnemo = true;
                }
            }
        }
        #endregion
    }
}
