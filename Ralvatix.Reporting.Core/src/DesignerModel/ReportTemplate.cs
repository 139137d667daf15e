using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel.Services;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    /// <summary>
    /// Represents a template for <see cref="Ralvatix.Reporting.Core.Model.Report"/> obejct.
    /// </summary>
    public sealed class ReportTemplate : ModelItem, IDeserializationCallback, IReportItemNameCreationService
    {
        #region Constants and Fields

        /// <summary>
        /// Matches a ReportParameter Name attribute whose value holds at least one whitespace run
        /// between two runs of word, operator or punctuation characters. For example, Name="Start
        /// Date" matches, while Name="StartDate" does not, because at least one whitespace
        /// character is required.
        /// </summary>
        private const string ReportParameterPattern = @"(?<Prefix><ReportParameter\s*Name="")(?<Expression>[\w\.!\^\s\+\-\*\\\/\>\<\=\&]+\s+[\w\.!\^\s\+\-\*\\\/\>\<\=\&]+)(?<Suffix>\s*"">)";
        private string _author;
        private int _autoRefresh;
        private ReportBody _body;
        private Dimension _bottomMargin;
        private string _description;
        private EmbeddedImagesCollection _embeddedImages;
        private ReportHeaderFooter _footer;
        private string _language;
        private bool _footerIsPresent;
        private ReportHeaderFooter _header;
        private bool _headerIsPresent;
        private Dimension _interactiveHeight;
        private Dimension _interactiveWidth;
        private Dimension _leftMargin;
        private Dimension _pageHeight;
        private Dimension _pageWidth;
        private Dimension _rightMargin;
        private IServiceProvider _services;
        private Dimension _topMargin;
        private DimensionUnit _unit;
        private Dimension _width;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportTemplate"/> class.
        /// </summary>
        /// <param name="services">
        /// Designer specific services should be passed in this parameter.
        /// </param>
        public ReportTemplate(IServiceProvider services)
        {
            this._services = services;
            this.RegisterXmlSerializableMembers();

            // default report template initialization
            this._body = new ReportBody(this);
            this._header = new ReportHeaderFooter(this);
            this._footer = new ReportHeaderFooter(this);

            this._interactiveHeight = ReportLayoutConstants.PageHeightDefault;
            this._interactiveWidth = ReportLayoutConstants.PageWidthDefault;
            this._topMargin = ReportLayoutConstants.TopMarginDefault;
            this._rightMargin = ReportLayoutConstants.RightMarginDefault;
            this._leftMargin = ReportLayoutConstants.LeftMarginDefault;
            this._bottomMargin = ReportLayoutConstants.BottomMarginDefault;
            this._pageWidth = ReportLayoutConstants.PageWidthDefault;
            this._pageHeight = ReportLayoutConstants.PageHeightDefault;
            this._embeddedImages = new EmbeddedImagesCollection { Owner = this };

            this._language = HostConfiguration.Instance.Language;
            // Initial body width equals page width minus both margins. For example, a page 8.5in
            // wide with 1in margins on each side gives a width of 6.5in. Later margin or page
            // changes do not update Width.
            this._width = this._pageWidth - this._leftMargin - this._rightMargin;
            this._unit = Dimension.defaultDimensionUnit;
            // This pushes the current unit to every dimension and to the body after they are all
            // assigned. It must stay after the assignments above, because fields that are still
            // null are skipped.
            this.OnSizeUnitsChanged();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportTemplate"/> class
        /// using <see cref="Ralvatix.Reporting.Core.Model.Report"/> as a model for 
        /// creating new <see cref="ReportTemplate"/>.
        /// </summary>
        /// <param name="report"><see cref="Ralvatix.Reporting.Core.Model.Report"/> to take template from</param>
        public ReportTemplate(Report report) : this(report as IServiceProvider)
        {
            Constraints.CheckNotNull(report, "report");
            // The template is loaded by exporting the report to RDL and parsing it back, rather
            // than by copying fields.
            using (StringReader sr = new StringReader(report.ExportRdl()))
            {
                XmlReaderSettings settings =
                    new XmlReaderSettings
                    {
                        IgnoreWhitespace = true
                    };
                using (XmlReader reader = XmlReader.Create(sr, settings))
                {
                    this.ReadXml(reader);
                }
            }

            // Loading assigns fields directly, but the constructor may already have set dirty
            // state. Clearing it here makes a freshly loaded template start clean.
            this.ResetDirty();
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Occurs when footer state changes i.e. <see cref="FooterIsPresent"/> property set
        /// to a new value.
        /// </summary>
        public event PropertyChangedEventHandler FooterIsPresentChanged;

        /// <summary>
        /// Occurs when header state changes i.e. <see cref="HeaderIsPresent"/> property set
        /// to a new value.
        /// </summary>
        public event PropertyChangedEventHandler HeaderIsPresentChanged;

        /// <summary>
        /// Occurs when the page width adjusts.
        /// </summary>
        public event PropertyChangedEventHandler WidthChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// Set the design mode of the report, if the mode is set all of the reportItems on the report
        /// will be marked as being in design mode, if the mode is set to false the reportItems
        /// will be marked as not being in design mode.
        /// </summary>
        [Browsable(false)]
        public override bool IsDesignMode
        {
            set
            {
                // The value is passed down to the body, and to the header and footer when they are
                // non-null. Parts created later copy IsDesignMode when they are created.
                base.IsDesignMode = value;
                this.Body.IsDesignMode = value;
                if (this.Header != null)
                {
                    this.Header.IsDesignMode = value;
                }

                if (this.Footer != null)
                {
                    this.Footer.IsDesignMode = value;
                }
            }
        }

        /// <summary>
        /// Gets collection of embedded images that are part of the report.
        /// </summary>
        /// <value></value>
        [LDisplayName("EmbeddedImages")]
        [LDescription("EmbeddedImagesDesc")]
        public EmbeddedImagesCollection EmbeddedImages
        {
            get
            {
                return this._embeddedImages;
            }
            set
            {
                this._embeddedImages = value;
                this.IsDirty = true;
            }
        }

        #region External Services

        /// <summary>
        /// Gets external services passed into .ctor of one of the overloads
        /// or set by <see cref="SetExternalServices"/> method.
        /// </summary>
        /// <value></value>
        [Browsable(false)]
        public override IServiceProvider ExternalServices
        {
            get
            {
                return this._services;
            }
        }

        #endregion

        #region Components

        /// <summary>
        /// Gets instance of <see cref="ReportBody"/> class that represents report body.
        /// </summary>
        [Browsable(false)]
        public ReportBody Body
        {
            get
            {
                return this._body;
            }
        }

        /// <summary>
        /// Gets instance of <see cref="ReportHeaderFooter"/> that represent header
        /// of the report.
        /// </summary>
        /// <remarks>Instance can be <see langword="null"/> if <see cref="HeaderIsPresent"/> property
        /// is <see langword="false"/></remarks>
        [Browsable(false)]
        public ReportHeaderFooter Header
        {
            get
            {
                return this._header;
            }
        }

        /// <summary>
        /// Gets instance of <see cref="ReportHeaderFooter"/> that represent footer
        /// of the report.
        /// </summary>
        /// <remarks>Instance can be <see langword="null"/> if <see cref="FooterIsPresent"/> property
        /// is <see langword="false"/></remarks>
        [Browsable(false)]
        public ReportHeaderFooter Footer
        {
            get
            {
                return this._footer;
            }
        }

        #endregion

        #region Model Properties

        /// <summary>
        /// Gets/sets autor name of the report.
        /// </summary>
        [Browsable(true)]
        [LCategory("Misc")]
        [LDisplayName("Author")]
        [LDescription("ReportAuthor")]
        public string Author
        {
            get
            {
                return this._author;
            }
            set
            {
                Constraints.CheckNotNull(value, "value");
                // Equals is called on value, which is guaranteed non-null, so a null _author does
                // not throw. The comparison is ordinal and case-sensitive.
                if (value.Equals(this._author))
                {
                    return;
                }

                // CreateTransaction can return null, presumably when the undo policy does not
                // record changes. The field is still assigned in that case, just without an undo
                // entry.
                using (Transaction transaction = PropertyCommand<string>.CreateTransaction(
                    this.UndoPolicy, Strings.AuthorSet, this, "Author", this._author))
                {
                    this._author = value;
                    this.IsDirty = true;
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets AutoRefresh value
        /// </summary>
        [Browsable(false)]
        [LCategory("Misc")]
        [LDisplayName("AutoRefresh")]
        [LDescription("AutoRefreshDesc")]
        public int AutoRefresh
        {
            get
            {
                return this._autoRefresh;
            }
            set
            {
                // Values outside the range from 0 to MaxAutoRefreshRate are rejected before any
                // change or undo entry is made.
                Constraints.CheckBounds(value, 0, ReportLayoutConstants.MaxAutoRefreshRate, "value");
                if (Equals(
                    this._autoRefresh, value))
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<int>.CreateTransaction(
                    this.UndoPolicy, Strings.AutoRefreshSet, this, "AutoRefresh", this._autoRefresh))
                {
                    this._autoRefresh = value;
                    this.IsDirty = true;
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the bottom margin of the report.
        /// </summary>
        /// <value></value>
        [Browsable(false)]
        public Dimension BottomMargin
        {
            get
            {
                return this._bottomMargin;
            }
            set
            {
                // The bottom margin may be at most the page height minus the current top margin.
                // For example, an 11in page with a 1in top margin allows a bottom margin of up to
                // 10in.
                ReportConstraints.CheckSizeWithinBounds(
                    "value", value, ReportLayoutConstants.ZeroDimension, this.PageHeight - this.TopMargin);
                if (Equals(
                    this._bottomMargin, value))
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<Dimension>.CreateTransaction(
                    this.UndoPolicy, Strings.BottomMarginSet, this, "BottomMargin", this._bottomMargin))
                {
                    this._bottomMargin = value;
                    this.IsDirty = true;
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Description of the report.
        /// </summary>
        [Browsable(true)]
        [LCategory("Misc")]
        [LDisplayName("Description")]
        [LDescription("ReportDescription")]
        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                Constraints.CheckNotNull(value, "value");
                if (Equals(
                    this._description, value))
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<string>.CreateTransaction(
                    this.UndoPolicy, Strings.DescriptionSet, this, "Description", this._description))
                {
                    this._description = value;
                    this.IsDirty = true;
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the interactive height of the report. Report can have scrollable body.
        /// If the height of the report will reach <see cref="InteractiveHeight"/> value
        /// the rest of the report will be hidden but can be accessed by using vertical
        /// scrollbar.
        /// </summary>
        [Browsable(false)]
        public Dimension InteractiveHeight
        {
            get
            {
                return this._interactiveHeight;
            }
            set
            {
                ReportConstraints.CheckSizeWithinBounds(
                    "value", value, ReportLayoutConstants.PageHeightMin, ReportLayoutConstants.PageHeightMax);
                if (Equals(
                    this._interactiveHeight, value))
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<Dimension>.CreateTransaction(
                    this.UndoPolicy, Strings.InteractiveHeightSet, this, "InteractiveHeight", this._interactiveHeight))
                {
                    this._interactiveHeight = value;
                    this.IsDirty = true;
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the interactive width of the report. Report can have scrollable body.
        /// If the width of the report will reach <see cref="InteractiveWidth"/> value
        /// the rest of the report will be hidden but can be accessed by using horizontal
        /// scrollbar.
        /// </summary>
        [Browsable(false)]
        public Dimension InteractiveWidth
        {
            get
            {
                return this._interactiveWidth;
            }
            set
            {
                ReportConstraints.CheckSizeWithinBounds(
                    "value", value, ReportLayoutConstants.PageWidthMin, ReportLayoutConstants.PageWidthMax);
                if (Equals(
                    this._interactiveWidth, value))
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<Dimension>.CreateTransaction(
                    this.UndoPolicy, Strings.InteractiveWidthSet, this, "InteractiveWidth", this._interactiveWidth))
                {
                    this._interactiveWidth = value;
                    this.IsDirty = true;
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the left margin of the report.
        /// </summary>
        [Browsable(false)]
        public Dimension LeftMargin
        {
            get
            {
                return this._leftMargin;
            }
            set
            {
                // The left margin is limited by the current right margin. Widening both margins
                // may require setting them in a particular order to stay valid.
                ReportConstraints.CheckSizeWithinBounds(
                    "value", value, ReportLayoutConstants.ZeroDimension, this.PageWidth - this.RightMargin);
                if (Equals(
                    this._leftMargin, value))
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<Dimension>.CreateTransaction(
                    this.UndoPolicy, Strings.LeftMarginSet, this, "LeftMargin", this._leftMargin))
                {
                    this._leftMargin = value;
                    this.IsDirty = true;
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the height of report's page.
        /// </summary>
        /// <value></value>
        [Browsable(false)]
        public Dimension PageHeight
        {
            get
            {
                return this._pageHeight;
            }
            set
            {
                // Page height is checked only against fixed limits. Shrinking the page below the
                // sum of the current margins is not rejected here.
                ReportConstraints.CheckSizeWithinBounds(
                    "value", value, ReportLayoutConstants.PageHeightMin, ReportLayoutConstants.PageHeightMax);
                if (Equals(
                    this._pageHeight, value))
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<Dimension>.CreateTransaction(
                    this.UndoPolicy, Strings.PageHeightSet, this, "PageHeight", this._pageHeight))
                {
                    this._pageHeight = value;
                    this.IsDirty = true;
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the width of report's page.
        /// </summary>
        /// <value></value>
        [Browsable(false)]
        public Dimension PageWidth
        {
            get
            {
                return this._pageWidth;
            }
            set
            {
                ReportConstraints.CheckSizeWithinBounds(
                    "value", value, ReportLayoutConstants.PageWidthMin, ReportLayoutConstants.PageWidthMax);
                if (Equals(
                    this._pageWidth, value))
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<Dimension>.CreateTransaction(
                    this.UndoPolicy, Strings.PageWidthSet, this, "PageWidth", this._pageWidth))
                {
                    this._pageWidth = value;
                    this.IsDirty = true;
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the right margin of the report.
        /// </summary>
        /// <value></value>
        [Browsable(false)]
        public Dimension RightMargin
        {
            get
            {
                return this._rightMargin;
            }
            set
            {
                // This is the same limit as for the left margin, seen from the other side: the
                // left and right margins together may not exceed the page width.
                ReportConstraints.CheckSizeWithinBounds(
                    "value", value, ReportLayoutConstants.ZeroDimension, this.PageWidth - this.LeftMargin);
                if (Equals(
                    this._rightMargin, value))
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<Dimension>.CreateTransaction(
                    this.UndoPolicy, Strings.RightMarginSet, this, "RightMargin", this._rightMargin))
                {
                    this._rightMargin = value;
                    this.IsDirty = true;
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the width of the report. The width of the report should be superior relative to
        /// sum of left and right margins.
        /// </summary>
        /// <value></value>
        [Browsable(false)]
        public Dimension Width
        {
            get
            {
                return this._width;
            }
            // Width has no bounds check. It is also the only setter that raises a change event,
            // WidthChanged.
            set
            {
                if (Equals(
                    this._width, value))
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<Dimension>.CreateTransaction(
                    this.UndoPolicy, Strings.WidthSet, this, "Width", this._width))
                {
                    this._width = value;
                    this.IsDirty = true;
                    // The event is raised inside the transaction and before the commit. Handlers
                    // see the new value even if the commit later fails.
                    this.OnWidthChanged();
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the top margin of the report.
        /// </summary>
        /// <value></value>
        [Browsable(false)]
        public Dimension TopMargin
        {
            get
            {
                return this._topMargin;
            }
            set
            {
                // The top and bottom margins together may not exceed the page height.
                ReportConstraints.CheckSizeWithinBounds(
                    "value", value, ReportLayoutConstants.ZeroDimension, this.PageHeight - this.BottomMargin);
                if (Equals(
                    this._topMargin, value))
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<Dimension>.CreateTransaction(
                    this.UndoPolicy, Strings.TopMarginSet, this, "TopMargin", this._topMargin))
                {
                    this._topMargin = value;
                    this.IsDirty = true;
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        #endregion

        #region Miscelaneous Properties

        /// <summary>
        /// Gets/sets magin of the report.
        /// </summary>
        [LCategory("Layout")]
        [LDisplayName("Margins")]
        [LDescription("MarginsDesc")]
        [SortIndex(2)]
        public Margin Margins
        {
            get
            {
                return new Margin(this.LeftMargin, this.RightMargin, this.TopMargin, this.BottomMargin);
            }
            set
            {
                // Each margin is set through its own setter, one after another. Each setter
                // validates against the other current values and creates its own undo transaction,
                // so the assignment is not atomic. A combination that is valid as a whole can
                // still be rejected partway, depending on the order.
                this.LeftMargin = value.Left;
                this.RightMargin = value.Right;
                this.TopMargin = value.Top;
                this.BottomMargin = value.Bottom;
            }
        }

        /// <summary>
        /// Gets/sets the page size.
        /// </summary>
        [LCategory("Layout")]
        [LDisplayName("PageSize")]
        [LDescription("PageSizeDesc")]
        [SortIndex(3)]
        public Size PageSize
        {
            get
            {
                return new Size(this.PageWidth, this.PageHeight);
            }
            set
            {
                // Width is set before height, each with its own check and its own undo entry.
                this.PageWidth = value.X;
                this.PageHeight = value.Y;
            }
        }

        /// <summary>
        /// Gets/sets active unit of the report.
        /// </summary>
        [Browsable(false)]
        [LCategory("Design")]
        [LDisplayName("Unit")]
        [LDescription("UnitDescription")]
        public DimensionUnit Unit
        {
            get
            {
                return this._unit;
            }
            set
            {
                if (Equals(
                    this._unit, value))
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<DimensionUnit>.CreateTransaction(
                    this.UndoPolicy, Strings.UnitSet, this, "Unit", this._unit))
                {
                    this._unit = value;
                    this.IsDirty = true;
                    // A change of unit is passed on to every dimension field and to the body. The
                    // header and footer are not notified here.
                    this.OnSizeUnitsChanged();
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets value indicating whether footer is present into report layout.
        /// </summary>
        [Browsable(true)]
        [LCategory("Layout")]
        [LDisplayName("FooterIsPresent")]
        [LDescription("FooterIsPresentDesc")]
        [SortIndex(1)]
        public bool FooterIsPresent
        {
            get
            {
                return this._footerIsPresent;
            }
            set
            {
                if (Equals(
                    this._footerIsPresent, value))
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(
                    this.UndoPolicy, Strings.FooterIsPresentSet, this, "FooterIsPresent", this._footerIsPresent))
                {
                    this._footerIsPresent = value;
                    // The footer object is created lazily, but only when it is missing. Turning
                    // the footer off keeps the object and its content.
                    if (this._footer == null)
                    {
                        this._footer = new ReportHeaderFooter(this) { IsDesignMode = this.IsDesignMode };
                    }

                    this.IsDirty = true;
                    this.OnFooterIsPresentChanged();
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets value indicating whether header is present into report layout.
        /// </summary>
        [Browsable(true)]
        [LCategory("Layout")]
        [LDisplayName("HeaderIsPresent")]
        [LDescription("HeaderIsPresentDesc")]
        [SortIndex(0)]
        public bool HeaderIsPresent
        {
            get
            {
                return this._headerIsPresent;
            }
            set
            {
                if (Equals(
                    this._headerIsPresent, value))
                {
                    return;
                }
                using (Transaction transaction = PropertyCommand<bool>.CreateTransaction(
                    this.UndoPolicy, Strings.HeaderIsPresentSet, this, "HeaderIsPresent", this._headerIsPresent))
                {
                    // Here the dirty flag is set before the header is created, which is the
                    // reverse of the order in FooterIsPresent. Either order is fine because
                    // IsDirty is computed when it is read.
                    this._headerIsPresent = value;
                    this.IsDirty = true;

                    if (this._header == null)
                    {
                        this._header = new ReportHeaderFooter(this) { IsDesignMode = this.IsDesignMode };
                    }

                    this.OnHeaderIsPresentChanged();
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets overall height of the report. This includes header, footer
        /// and report body.
        /// </summary>
        [Browsable(false)]
        public Dimension Height
        {
            get
            {
                // The header and footer heights count only while their flags are set. The objects
                // still exist when the flags are off.
                Dimension height = this._body.Height;
                if (this._headerIsPresent)
                {
                    height += this._header.Height;
                }

                if (this._footerIsPresent)
                {
                    height += this._footer.Height;
                }

                return height;
            }
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Indicates whether or not the component is dirty. Returns <see langword="true"/>
        /// if the component should be saved, otherwise <see langword="false"/>.
        /// </summary>
        /// <value></value>
        public override bool IsDirty
        {
            get
            {
                if (base.IsDirty)
                {
                    return true;
                }

                // check body and header/footer if needed
                if (this._body.IsDirty)
                {
                    return true;
                }

                // An absent header or footer never makes the template dirty, even if its hidden
                // content has changed.
                if (this._headerIsPresent && this._header.IsDirty)
                {
                    return true;
                }

                if (this._footerIsPresent && this._footer.IsDirty)
                {
                    return true;
                }

                // default case
                return false;
            }
            set
            {
                // Setting the value changes only the template's own flag. A true result can still
                // come from a dirty part after it is set to false, so use ResetDirty to clear
                // everything.
                base.IsDirty = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Set the external <see cref="IServiceProvider"/> for component. The service provider
        /// should be aware of the the services required by <see cref="ReportTemplate"/>
        /// instant. Otherwise some features of component can become unavailable.
        /// </summary>
        /// <param name="externalServices">The external services to set</param>
        public void SetExternalServices(IServiceProvider externalServices)
        {
            this._services = externalServices;
        }

        /// <summary>
        /// Maintains the RDL presentation of the report in memory.
        /// </summary>
        /// <returns><see cref="string"/> containing RDL representation of the report.</returns>
        public string GetRdlPresentation()
        {
            return this.GetRdlPresentation(false);
        }

        /// <summary>
        /// Maintains the RDL presentation of the report in memory.
        /// </summary>
        /// <param name="modify"><see langword="true"/> if RDL representation should not be raw i.e.
        /// without replacing custom functions with VBA counterparts, otherwise <see langword="false"/></param>
        /// <returns><see cref="string"/> containing RDL representation of the report.</returns>
        public string GetRdlPresentation(bool modify)
        {
            // export into RDL
            StringBuilder builder = new StringBuilder();
            // Fragment conformance is needed because WriteXml emits the XML declaration with
            // WriteRaw rather than WriteStartDocument. A Document-level writer would not accept
            // that.
            XmlWriterSettings settings =
                new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment };

            using (XmlWriter writer = XmlWriter.Create(builder, settings))
            {
                this.WriteXml(writer);
            }

            string raw = builder.ToString();

            // replace spaces in report parameter names with underscore, leave spaces in
            // report parameter value
            string spacesReplaced = this.ReplaceSpacesInReportParameterNameWithUnderscore(raw);

            // The space replacement has already run on both paths, so modify only adds the
            // function rewriting on top of it.
            if (modify)
            {
                // replace simple user functions with VBA code
                return this.ReplaceUserFunctionsWithVBACode(spacesReplaced);
            }
            else
            {
                return spacesReplaced;
            }
        }

        /// <summary>
        /// Clones the component.
        /// </summary>
        /// <returns>Returns cloned instance of the <see cref="ReportTemplate"/>.</returns>
        public override object Clone()
        {
            // clone all except events
            var report = (ReportTemplate)base.Clone();
            // The member-wise clone would share the event subscribers. Clearing them stops the
            // copy from notifying the original's listeners.
            report.FooterIsPresentChanged = null;
            report.HeaderIsPresentChanged = null;
            report.WidthChanged = null;

            // clone components
            report._body = (ReportBody)this._body.Clone();
            report._body.Owner = report;

            report._footer = (ReportHeaderFooter)this._footer.Clone();
            report._footer.Owner = report;

            report._header = (ReportHeaderFooter)this._header.Clone();
            report._header.Owner = report;
            // The embedded images are copied, so the original and the copy each keep their own.
            report._embeddedImages = this._embeddedImages.Copy();
            report._embeddedImages.Owner = report;

            // The registered accessors capture this. The inherited registrations would still read
            // and write the original template's fields, so they are registered again against the
            // copy.
            report.RegisterXmlSerializableMembers();
            return report;
        }

        /// <summary>
        /// Sets default state for component.
        /// </summary>
        public override void ResetDirty()
        {
            // call base class to reset state
            base.ResetDirty();

            // body never skips serialization - it's dirt read from base implementation
            this._body.ResetDirty();
            if (this._headerIsPresent)
            {
                // An absent part is not reset. If it is turned back on, it may report the template
                // as dirty again.
                this._header.ResetDirty();
            }

            if (this._footerIsPresent)
            {
                this._footer.ResetDirty();
            }
        }

        /// <summary>
        /// Enumerates bookmarks of all reportItems in report.
        /// </summary>
        /// <returns>An array of all bookmarks of all reportItems on report.</returns>
        public object[] GetAllReportBookmarks()
        {
            // The results include bookmarks from the header and footer even when those parts are
            // switched off, and duplicate names are kept.
            var settingsCollection = new List<string>();

            // body
            settingsCollection.AddRange(this.Body.BookmarkNames);

            // footer
            settingsCollection.AddRange(this.Footer.BookmarkNames);

            // header
            settingsCollection.AddRange(this.Header.BookmarkNames);

            // convert to object[]
            string[] settings = new string[settingsCollection.Count];
            settingsCollection.CopyTo(settings, 0);

            // result
            object[] bookmarks = settings;
            return bookmarks;
        }

        #endregion

        #region Implementation of IXmlSerializable

        /// <summary>
        /// Deserializes state for component from <paramref name="reader"/>.
        /// </summary>
        /// <param name="reader">The reader from which component state is read.</param>
        public override void ReadXml(XmlReader reader)
        {
            // assume report without header/footer
            this._headerIsPresent = this._footerIsPresent = false;

            // report should be a container for all reportItems
            if ((reader.IsStartElement("Report")) && (!reader.IsEmptyElement))
            {
                // If there is nothing after the Report start tag, the method returns with the
                // defaults set by the constructor, and the header and footer flags stay false.
                if (!reader.Read())
                {
                    return;
                }

                // deserializing xml
                base.ReadXml(reader);
            }
            else
            {
                throw new ReportingException(Strings.ReportDeserializationError);
            }
        }

        /// <summary>
        /// Serializes content of the component to <paramref name="writer"/>.
        /// </summary>
        /// <param name="writer">The writer to write state od the component to.</param>
        public override void WriteXml(XmlWriter writer)
        {
            // just to make effect of raw report
            writer.WriteRaw("<?xml version=\"1.0\" encoding=\"utf-8\"?>");

            // according to report definition language (rdl) all rdl documents content should be
            // enclosed with <Report> tag
            writer.WriteStartElement(
                "Report", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");

            // serializing members of component
            base.WriteXml(writer);

            // The provider is looked up through GetService, which returns null when no external
            // services are set.
            IDataSourcesAndParametersDescriptorsProvider parameters =
                (IDataSourcesAndParametersDescriptorsProvider)this.GetService(
                    typeof(IDataSourcesAndParametersDescriptorsProvider));

            if (parameters != null)
            {
                // take and write data sources descriptors
                if (parameters.DataSourceDescriptors != null)
                {
                    ReportParametersHelper.WriteRdl(parameters.DataSourceDescriptors, writer);
                }

                // take and write parameter descriptors (include hidden)
                if (parameters.ParameterDescriptors != null)
                {
                    // The hidden parameters go in first, so a supplied descriptor with the same
                    // name as a hidden one is skipped, and the hidden definition wins. A supplied
                    // descriptor that duplicates another supplied name is also added only once,
                    // because IndexByName sees it after the first one is added.
                    Tools.Parameters.ParameterDescriptorsCollection parameterDescriptorsCollection =
                        new Tools.Parameters.ParameterDescriptorsCollection(ReportTemplate.GetHiddenParameterDescriptors());

                    // make sure <parameterDescriptorsCollection> doesn't include
                    // same parameter descriptors as hidden parameters
                    foreach (Tools.Parameters.IParameterDescriptor descriptor in parameters.ParameterDescriptors)
                    {
                        // Duplicates are matched by name only. A descriptor with a matching name
                        // but a different type or prompt is still dropped.
                        if (parameterDescriptorsCollection.IndexByName(
                            descriptor.Name) == -1)
                        {
                            parameterDescriptorsCollection.Add(descriptor);
                        }
                    }

                    ReportParametersHelper.WriteRdl(parameterDescriptorsCollection, writer);
                }
            }

            // This closes the Report element. Data sources and parameters are therefore written
            // after all of the base members inside the same element.
            writer.WriteEndElement();
        }

        #endregion

        #region IServiceProvider implementation

        /// <summary>
        /// Returns service which instance of <see langword="Type"/> is
        /// <paramref name="type"/>.
        /// </summary>
        /// <param name="type">The <see cref="Type"/> of service</param>
        /// <returns>Instance of service.</returns>
        public override object GetService(Type type)
        {
            if (this.ExternalServices != null)
            {
                return this.ExternalServices.GetService(type);
            }

            return null;
        }

        #endregion

        #region IDeserializationCallback implementation

        /// <summary>
        /// When overridden in a derived class, will execute when the entire object graph has been deserialized.
        /// </summary>
        /// <param name="sender"></param>
        public void OnDeserialization(object sender)
        {
            // reset body owner, as deserialization breaks circular reference
            if (this._body != null)
            {
                this._body.Owner = this;
            }
        }

        #endregion

        #region IReportItemNameCreationService implementation

        /// <summary>
        /// Returns the name to be assigned to report item before its are added
        /// to the report layout.
        /// </summary>
        /// <param name="reportItemType">The type of the report item</param>
        /// <returns>The unique name for the report item of <paramref name="reportItemType"/>
        /// to be added to the report layout</returns>
        public string CreateReportItemName(Type reportItemType)
        {
            // Names are checked against the visible parts only. A name used inside a header or
            // footer that is switched off can be generated again.
            return ArrayUtilities.CreateUniqueName(
                this.ReportItemNames, reportItemType.Name);
        }

        /// <summary>
        /// Checks whether specified <paramref name="name"/> already exists in report layout.
        /// </summary>
        /// <param name="name">The name to check</param>
        /// <returns><see langword="true"/> if specified <paramref name="name"/> already exists
        /// in report layout, otherwise <see langword="false"/></returns>
        public bool CheckNameExists(string name)
        {
            // The lookup is an exact, case-sensitive comparison over a freshly built array.
            return Array.IndexOf(this.ReportItemNames, name) != -1;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Returns report-item names collection
        /// </summary>
        /// <value>The report-item names collection.</value>
        private string[] ReportItemNames
        {
            get
            {
                // The order is header, body, then footer. Each call builds a new list.
                List<string> result = new List<string>();

                if (this.HeaderIsPresent)
                {
                    result.AddRange(this.Header.ReportItemNames);
                }

                result.AddRange(this.Body.ReportItemNames);

                if (this.FooterIsPresent)
                {
                    result.AddRange(this.Footer.ReportItemNames);
                }

                return result.ToArray();
            }
        }
        /// <summary>
        /// This method notify all aggregated components about
        /// size units change.
        /// </summary>
        private void OnSizeUnitsChanged()
        {
            this.NotifyMemberAboutSizeUnitsChange(this._width);
            this.NotifyMemberAboutSizeUnitsChange(this._interactiveHeight);
            this.NotifyMemberAboutSizeUnitsChange(this._interactiveWidth);
            this.NotifyMemberAboutSizeUnitsChange(this._rightMargin);
            this.NotifyMemberAboutSizeUnitsChange(this._leftMargin);
            this.NotifyMemberAboutSizeUnitsChange(this._topMargin);
            this.NotifyMemberAboutSizeUnitsChange(this._bottomMargin);
            this.NotifyMemberAboutSizeUnitsChange(this._pageHeight);
            this.NotifyMemberAboutSizeUnitsChange(this._pageWidth);
            this.NotifyMemberAboutSizeUnitsChange(this._body);
        }

        private void NotifyMemberAboutSizeUnitsChange(ISupportSizeUnitConversion member)
        {
            if (member != null)
            {
                // The template's current unit is passed to every member, so this must run after
                // _unit is assigned.
                member.OnSizeUnitChanged(this._unit);
            }
        }

        /// <summary>
        /// Members are registered in a fixed order. Base serialization presumably follows this
        /// order, so reordering the registrations may change the element order in the output.
        /// </summary>
        private void RegisterXmlSerializableMembers()
        {
            // page height
            this.RegisterXmlSerializableMember(
                new ConditionalXmlSerializableMemberDescriptor<Dimension>(
                "PageHeight",
                delegate
                {
                    return this._pageHeight;
                },
                delegate(XmlReader reader)
                {
                    this._pageHeight = XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(reader);
                },
                delegate(Dimension value)
                {
                    // Page height is written only when it differs from the default. On reading, a
                    // missing element leaves the constructor's default in place, so both
                    // directions give the same value.
                    return value != ReportLayoutConstants.PageHeightDefault;
                }));

            // page width
            this.RegisterXmlSerializableMember(
                new ConditionalXmlSerializableMemberDescriptor<Dimension>(
                "PageWidth",
                delegate
                {
                    return this._pageWidth;
                },
                delegate(XmlReader reader)
                {
                    this._pageWidth =
                        XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(reader);
                },
                delegate(Dimension value)
                {
                    return value != ReportLayoutConstants.PageWidthDefault;
                }));

            // page top margin
            this.RegisterXmlSerializableMember(
                new XmlSerializableMemberDescriptor<Dimension>(
                "TopMargin",
                delegate
                {
                    return this._topMargin;
                },
                delegate(XmlReader reader)
                {
                    this._topMargin =
                        XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(reader);
                }));

            // page bottom margin
            this.RegisterXmlSerializableMember(
                new XmlSerializableMemberDescriptor<Dimension>(
                "BottomMargin",
                delegate
                {
                    return this._bottomMargin;
                },
                delegate(XmlReader reader)
                {
                    this._bottomMargin =
                        XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(reader);
                }));

            // page left margin
            this.RegisterXmlSerializableMember(
                new XmlSerializableMemberDescriptor<Dimension>(
                "LeftMargin",
                delegate
                {
                    return this._leftMargin;
                },
                delegate(XmlReader reader)
                {
                    this._leftMargin =
                        XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(reader);
                }));

            // page right margin
            this.RegisterXmlSerializableMember(
                new XmlSerializableMemberDescriptor<Dimension>(
                "RightMargin",
                delegate
                {
                    return this._rightMargin;
                },
                delegate(XmlReader reader)
                {
                    this._rightMargin =
                        XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(reader);
                }));

            // interactive height
            this.RegisterXmlSerializableMember(
                new ConditionalXmlSerializableMemberDescriptor<Dimension>(
                "InteractiveHeight",
                delegate { return this._interactiveHeight; },
                delegate(XmlReader reader)
                {
                    this._interactiveHeight = XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(
                        reader);
                },
                delegate(Dimension value)
                {
                    // Interactive height is compared with the default page height because the
                    // constructor initializes it from that same constant.
                    return value != ReportLayoutConstants.PageHeightDefault;
                }));

            // interactive width
            this.RegisterXmlSerializableMember(
                new ConditionalXmlSerializableMemberDescriptor<Dimension>(
                "InteractiveWidth",
                delegate { return this._interactiveWidth; },
                delegate(XmlReader reader)
                {
                    this._interactiveWidth = XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(
                        reader);
                },
                delegate(Dimension value)
                {
                    // Interactive width is compared with the default page width, which matches the
                    // constructor's initial value.
                    return value != ReportLayoutConstants.PageWidthDefault;
                }));

            // width
            this.RegisterXmlSerializableMember(
                new PersistentXmlSerializableMemberDescriptor<Dimension>(
                "Width",
                delegate { return this._width; },
                delegate(XmlReader reader)
                {
                    this._width = XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(
                        reader);
                }));

            // auto refresh
            this.RegisterXmlSerializableMember(
                new XmlSerializableMemberDescriptor<int>(
                "AutoRefresh",
                delegate { return this._autoRefresh; },
                delegate(XmlReader reader)
                {
                    this._autoRefresh = XmlDeserializationUtils.DeserializeIntMember(
                        reader);
                }));

            // author
            this.RegisterXmlSerializableMember(
                new XmlSerializableMemberDescriptor<string>(
                "Author",
                delegate { return this._author; },
                delegate(XmlReader reader)
                {
                    this._author = XmlDeserializationUtils.DeserializeStringMember(
                        reader);
                }));

            // description
            this.RegisterXmlSerializableMember(
                new XmlSerializableMemberDescriptor<string>(
                "Description",
                delegate { return this._description; },
                delegate(XmlReader reader)
                {
                    this._description = XmlDeserializationUtils.DeserializeStringMember(
                        reader);
                }));

            // report body
            this.RegisterXmlSerializableMember(
                new XmlSerializableMemberDescriptor<ReportBody>(
                "Body",
                delegate { return this._body; },
                delegate(XmlReader reader)
                {
                    XmlDeserializationUtils.ReadXmlSerializableMember(
                        reader, this._body);
                }));

            // page header
            this.RegisterXmlSerializableMember(
                new XmlSerializableMemberDescriptor<ReportHeaderFooter>(
                "PageHeader",
                delegate
                {
                    // Returning null when the header is absent stops it from being written. The
                    // object itself is still kept, so switching the header back on restores its
                    // earlier content.
                    if (!this._headerIsPresent)
                    {
                        return null;
                    }
                    return this._header;
                },
                delegate(XmlReader reader)
                {
                    // The content is read into the existing _header instance rather than a new
                    // one. This keeps the Owner that the constructor set, and the instance must
                    // exist at this point.
                    XmlDeserializationUtils.ReadXmlSerializableMember(
                        reader, this._header);

                    this._headerIsPresent = true;
                }));

            // page footer
            this.RegisterXmlSerializableMember(
                new XmlSerializableMemberDescriptor<ReportHeaderFooter>(
                "PageFooter",
                delegate
                {
                    if (!this._footerIsPresent)
                    {
                        return null;
                    }
                    return this._footer;
                },
                delegate(XmlReader reader)
                {
                    XmlDeserializationUtils.ReadXmlSerializableMember(
                        reader, this._footer);

                    this._footerIsPresent = true;
                }));

            // embedded images
            this.RegisterXmlSerializableMember(
                new CollectionXmlSerializableMemberDescriptor(
                "EmbeddedImages",
                delegate
                {
                    return this._embeddedImages;
                },
                delegate(XmlReader reader)
                {
                    XmlDeserializationUtils.ReadXmlSerializableMember(reader, this._embeddedImages);
                }));

            // language
            this.RegisterXmlSerializableMember(
                new XmlSerializableMemberDescriptor<string>(
                "Language",
                delegate
                {
                    return this._language;
                },
                delegate(XmlReader reader)
                {
                    this._language = XmlDeserializationUtils.DeserializeStringMember(
                        reader);
                }));
        }
        #endregion

        #region Event Triggering

        private void OnWidthChanged()
        {
            // The handler is copied to a local variable first, so a subscriber removed on another
            // thread between the null check and the call cannot cause a null dereference.
            PropertyChangedEventHandler handler = this.WidthChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs("Width"));
            }
        }

        private void OnHeaderIsPresentChanged()
        {
            PropertyChangedEventHandler handler = this.HeaderIsPresentChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs("HeaderIsPresent"));
            }
        }

        private void OnFooterIsPresentChanged()
        {
            PropertyChangedEventHandler handler = this.FooterIsPresentChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs("FooterIsPresent"));
            }
        }
        #endregion

        /// <summary>
        /// Gets hidden parameter descriptors.
        /// Applications can use <see cref="IMultiParameterDisplayService"/> service to provide
        /// custom user interface for hidden parameters.
        /// </summary>
        /// <returns>Collection of hidden parameters descriptors.</returns>
        public static IList<Tools.Parameters.IParameterDescriptor> GetHiddenParameterDescriptors()
        {
            // A new list and new ViewParameter objects are built on every call. Callers may modify
            // the returned list without affecting later calls.
            return new List<Tools.Parameters.IParameterDescriptor>
                    {
                        new ViewParameter("CreationTime", Strings.CreationTimeParameter, true,
                                   typeof(DateTime), null),
                        new ViewParameter("FullName", Strings.FullNameParameter, true, typeof(string), null)
                    };
        }

        /// <summary>
        /// When report is passed to inner report it's parameters
        /// cannot contain spaces in names. Spaces should be
        /// replaced with underscore ('_').
        /// This method does it.
        /// All parameter expressions will be left intact i.e. non-modified.
        /// </summary>
        /// <param name="rdl">RDL of the report</param>
        /// <returns>Modified RDL</returns>
        private string ReplaceSpacesInReportParameterNameWithUnderscore(string rdl)
        {
            // A new Regex is built on every call, and it scans the entire serialized RDL text, not
            // only the parameter section.
            Regex regex = new Regex(ReportParameterPattern);
            string evaluatedExpression =
                regex.Replace(
                    rdl,
                    delegate(Match match)
                    {
                        string prefix = match.Groups["Prefix"].Value;
                        string expression = match.Groups["Expression"].Value;
                        string suffix = match.Groups["Suffix"].Value;

                        // Each whitespace run becomes a single underscore. For example, "Start
                        // Date" becomes "Start_Date" and "a b c" becomes "a_b_c". Prefix and
                        // suffix are copied back unchanged, so only the attribute value is
                        // altered.
                        string replacedExpression = Regex.Replace(expression, @"\s+", @"_");

                        return string.Format("{0}{1}{2}", prefix, replacedExpression, suffix);
                    });

            return evaluatedExpression;
        }

        /// <summary>
        /// As Microsoft Inner Reports doesn't support referencing user implemented functions by their name,
        /// this method replaces references to user functions of the report with VBA code.
        /// </summary>
        /// <param name="rdl">Report RDL to modify</param>
        /// <returns>Modified RDL</returns>
        private string ReplaceUserFunctionsWithVBACode(string rdl)
        {
            // This is used only when the modified RDL output is requested.
            return ReplaceTextHelper.ReplaceRNaNWithIIf(rdl);
        }


    }
}
