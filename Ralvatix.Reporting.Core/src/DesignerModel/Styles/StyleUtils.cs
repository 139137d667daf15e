/*
 * Defines the designer-side padding value for report styles and its property-grid converter, plus
 * string helpers for font weights and for splitting expression lists. ReportPadding keeps four
 * ParametrizeableValue<Dimension> slots. Each setter range-checks a concrete value, opens an undo
 * transaction, stores the value and tells the owning StyleDescriptor to refresh.
 * ReportPaddingConverter turns a padding into a separator-joined string and back, using
 * StyleUtils.ReportExpressionSplit so that separators inside quotes or parentheses don't split an
 * expression. It also turns a padding into an InstanceDescriptor for code serialization.
 * TextAlignConverter, TextAlignTypeEditor and the ExpressionPart types describe the fixed
 * text-alignment choices offered by the expression editor.
 */
using System;
using System.Collections;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using Microsoft.Win32;
using Ralvatix.Tools;
using Ralvatix.Reporting.Core.Resources;
namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
    /// <summary>
    /// Padding for a style: four sides held in one array, with Owner linking back to the
    /// StyleDescriptor that must hear about changes. Owner takes no part in equality, cloning,
    /// string conversion or the InstanceDescriptor.
    /// </summary>
    [TypeConverter(typeof(ReportPaddingConverter))]
    public sealed class ReportPadding : ModelItem, Utils.IOwnedObject<StyleDescriptor>
    {
        /// <summary>
        /// Slots by index, as the getters read them: Top 0, Left 1, Bottom 2, Right 3. SetSegment
        /// writes at the BorderSegmentEnum value minus one, so each member's value minus one has to
        /// land on the slot its getter reads.
        /// </summary>
        readonly Utils.ParametrizeableValue<Dimension>[] m_segments = new Utils.ParametrizeableValue<Dimension>[4];

        /// <summary>
        /// Null until someone attaches the padding; while null, changes notify nobody and
        /// ExternalServices returns null.
        /// </summary>
        StyleDescriptor m_owner;

        public ReportPadding()
        {
        }

        /// <summary>
        /// Assigns through the public setters, so each value is range-checked and goes through the
        /// undo path. m_owner is still null at this point, so no refresh notice is raised.
        /// </summary>
        internal ReportPadding(Utils.ParametrizeableValue<Dimension> paddingLeft,
            Utils.ParametrizeableValue<Dimension> paddingRight,
            Utils.ParametrizeableValue<Dimension> paddingTop,
            Utils.ParametrizeableValue<Dimension> paddingBottom) : this()
        {
            Left = paddingLeft;
            Right = paddingRight;
            Top = paddingTop;
            Bottom = paddingBottom;
        }

        /// <summary>
        /// Wraps each string in a ParametrizeableValue before assigning; the converter passes null
        /// for sides missing from the text.
        /// </summary>
        internal ReportPadding(string paddingLeft,
            string paddingRight,
            string paddingTop,
            string paddingBottom) : this()
        {
            Left = new Utils.ParametrizeableValue<Dimension>(paddingLeft);
            Right = new Utils.ParametrizeableValue<Dimension>(paddingRight);
            Top = new Utils.ParametrizeableValue<Dimension>(paddingTop);
            Bottom = new Utils.ParametrizeableValue<Dimension>(paddingBottom);
        }

        [Browsable(false)]
        public StyleDescriptor Owner
        {
            get { return m_owner; }
            set { m_owner = value; }
        }

        /// <summary>
        /// Borrowed from the owner, so a detached padding reports no services.
        /// </summary>
        public override IServiceProvider ExternalServices
        {
            get { return m_owner == null ? null : m_owner.ExternalServices; }
        }

        /// <summary>
        /// Compares the four slots pairwise with the slot type's != operator. Owner is ignored, so
        /// two paddings with equal sides but different owners are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var rpObj = obj as ReportPadding;
            if (rpObj == null)
            {
                return false;
            }

            for (int i = 0; i < 4; i++)
            {
                if (rpObj.m_segments[i] != m_segments[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Folds the slot hashes as ((((17*31+h0)*31+h1)*31+h2)*31+h3). The unchecked context lets
        /// the multiplication wrap on overflow instead of throwing in a checked build.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            for (int i = 0; i < 4; i++)
                hash = unchecked(hash * 31 + m_segments[i].GetHashCode());
            return hash;
        }

        void SetSegment(BorderSegmentEnum segment, Utils.ParametrizeableValue<Dimension> value)
        {
            // The enum value is one-based: a value of 1 writes slot 0, and a value of 0 would
            // index -1 and throw.
            var index = (int)segment;
            m_segments[index - 1] = value;
        }

        /// <summary>
        /// The copy is detached, with Owner null, so edits on it notify no style. Its sides pass
        /// through the setters again and are revalidated.
        /// </summary>
        public override object Clone()
        {
            return new ReportPadding(Left, Right, Top, Bottom) { Owner = null };
        }

        /// <summary>
        /// Only an attached padding forwards the change, passing the property name to the owner.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            if (Owner != null)
            {
                Owner.OnPropertiesRefreshNeeded(propertyName);
            }
        }

        /// <summary>
        /// Gets or sets the left padding.
        /// </summary>
        [LDescription("StylePaddingLeftDesc")]
        [LDisplayName("StylePaddingLeft")]
        [Tools.PropertyGridCustomize.SortIndex(1)]
        [Editor(typeof(Utils.ExpressionTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(Utils.ParametrizedDimensionTypeConverter))]
        public Utils.ParametrizeableValue<Dimension> Left
        {
            // Left lives in slot 1.
            get { return m_segments[1]; }
            set
            {
                // Returning early on an equal value keeps a no-op assignment out of the undo
                // history and skips the refresh notice.
                if (value == Left) return;

                // Only a concrete dimension is range-checked; a value with HasValue false is
                // stored as it is.
                if (value.Value.HasValue)
                {
                    // Bounds are inclusive, so ZeroDimension and MaxPaddingSize themselves pass.
                    // The message lists both bounds in points, millimetres, centimetres and
                    // inches, eight format arguments in that order.
                    if (value.Value.Value > ReportLayoutConstants.MaxPaddingSize ||
                        value.Value.Value < ReportLayoutConstants.ZeroDimension)
                        throw new ArgumentOutOfRangeException("value",
                            String.Format(Core.Resources.Strings.StyleValueNotInToleranceRangeofPadding,
                            new object[]
                                {
                                    ReportLayoutConstants.ZeroDimension.ToString(DimensionUnit.Point),
                                    ReportLayoutConstants.MaxPaddingSize.ToString(DimensionUnit.Point),
                                    ReportLayoutConstants.ZeroDimension.ToString(DimensionUnit.Mm),
                                    ReportLayoutConstants.MaxPaddingSize.ToString(DimensionUnit.Mm),
                                    ReportLayoutConstants.ZeroDimension.ToString(DimensionUnit.Cm),
                                    ReportLayoutConstants.MaxPaddingSize.ToString(DimensionUnit.Cm),
                                    ReportLayoutConstants.ZeroDimension.ToString(DimensionUnit.Inch),
                                    ReportLayoutConstants.MaxPaddingSize.ToString(DimensionUnit.Inch)
                                }));
                }

                // The transaction is opened with the current Left before SetSegment runs, so it
                // holds the old value for undo.
                using (var t = Tools.UndoServices.PropertyCommand<Utils.ParametrizeableValue<Dimension>>.CreateTransaction(UndoPolicy,
                                                                          Core.Resources.Strings.PaddingChanged,
                                                                          this,
                                                                          "Left",
                                                                          Left))
                {
                    // The value is stored before the notice, so the owner's refresh sees the new
                    // value.
                    SetSegment(BorderSegmentEnum.Left, value);
                    OnPropertyChanged("Left");

                    // When no transaction was created, the change still applies, just without a
                    // commit.
                    if (t != null)
                        t.Commit();
                }
            }
        }

        /// <summary>
        /// Gets or sets the right padding.
        /// </summary>
        [LDescription("StylePaddingRightDesc")]
        [LDisplayName("StylePaddingRight")]
        [Tools.PropertyGridCustomize.SortIndex(2)]
        [Editor(typeof(Utils.ExpressionTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(Utils.ParametrizedDimensionTypeConverter))]
        public Utils.ParametrizeableValue<Dimension> Right
        {
            // Right lives in slot 3.
            get { return m_segments[3]; }
            set
            {
                if (value == Right) return;

                if (value.Value.HasValue)
                {
                    if (value.Value.Value > ReportLayoutConstants.MaxPaddingSize ||
                        value.Value.Value < ReportLayoutConstants.ZeroDimension)
                        throw new ArgumentOutOfRangeException("value",
                            String.Format(Core.Resources.Strings.StyleValueNotInToleranceRangeofPadding,
                            new object[]
                                {
                                    ReportLayoutConstants.ZeroDimension.ToString(DimensionUnit.Point),
                                    ReportLayoutConstants.MaxPaddingSize.ToString(DimensionUnit.Point),
                                    ReportLayoutConstants.ZeroDimension.ToString(DimensionUnit.Mm),
                                    ReportLayoutConstants.MaxPaddingSize.ToString(DimensionUnit.Mm),
                                    ReportLayoutConstants.ZeroDimension.ToString(DimensionUnit.Cm),
                                    ReportLayoutConstants.MaxPaddingSize.ToString(DimensionUnit.Cm),
                                    ReportLayoutConstants.ZeroDimension.ToString(DimensionUnit.Inch),
                                    ReportLayoutConstants.MaxPaddingSize.ToString(DimensionUnit.Inch)
                                }));
                }

                // Same order as Left: the old Right is captured first, then the value is stored,
                // the owner notified and the transaction committed.
                using (
                    var t = Tools.UndoServices.PropertyCommand<Utils.ParametrizeableValue<Dimension>>.CreateTransaction(UndoPolicy,
                                                                          Core.Resources.Strings.PaddingChanged,
                                                                          this,
                                                                          "Right",
                                                                          Right))
                {
                    SetSegment(BorderSegmentEnum.Right, value);
                    OnPropertyChanged("Right");

                    if (t != null)
                        t.Commit();
                }
            }
        }

        /// <summary>
        /// Gets or sets the top padding.
        /// </summary>
        [LDescription("StylePaddingTopDesc")]
        [LDisplayName("StylePaddingTop")]
        [Tools.PropertyGridCustomize.SortIndex(3)]
        [Editor(typeof(Utils.ExpressionTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(Utils.ParametrizedDimensionTypeConverter))]
        public Utils.ParametrizeableValue<Dimension> Top
        {
            // Top lives in slot 0.
            get { return m_segments[0]; }
            set
            {
                if (value == Top) return;

                if (value.Value.HasValue)
                {
                    if (value.Value.Value > ReportLayoutConstants.MaxPaddingSize ||
                        value.Value.Value < ReportLayoutConstants.ZeroDimension)
                        throw new ArgumentOutOfRangeException("value",
                            String.Format(Core.Resources.Strings.StyleValueNotInToleranceRangeofPadding,
                            new object[]
                                {
                                    ReportLayoutConstants.ZeroDimension.ToString(DimensionUnit.Point),
                                    ReportLayoutConstants.MaxPaddingSize.ToString(DimensionUnit.Point),
                                    ReportLayoutConstants.ZeroDimension.ToString(DimensionUnit.Mm),
                                    ReportLayoutConstants.MaxPaddingSize.ToString(DimensionUnit.Mm),
                                    ReportLayoutConstants.ZeroDimension.ToString(DimensionUnit.Cm),
                                    ReportLayoutConstants.MaxPaddingSize.ToString(DimensionUnit.Cm),
                                    ReportLayoutConstants.ZeroDimension.ToString(DimensionUnit.Inch),
                                    ReportLayoutConstants.MaxPaddingSize.ToString(DimensionUnit.Inch)
                                }));
                }

                // Same order as Left, keyed to the "Top" property name, with the old Top captured
                // before the store.
                using (var t = Tools.UndoServices.PropertyCommand<Utils.ParametrizeableValue<Dimension>>.CreateTransaction(UndoPolicy,
                                                                          Core.Resources.Strings.PaddingChanged,
                                                                          this,
                                                                          "Top",
                                                                          Top))
                {
                    SetSegment(BorderSegmentEnum.Top, value);
                    OnPropertyChanged("Top");

                    if (t != null)
                        t.Commit();
                }
            }
        }

        /// <summary>
        /// Gets or sets the bottom padding.
        /// </summary>
        [LDescription("StylePaddingBottomDesc")]
        [LDisplayName("StylePaddingBottom")]
        [Tools.PropertyGridCustomize.SortIndex(4)]
        [Editor(typeof(Utils.ExpressionTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(Utils.ParametrizedDimensionTypeConverter))]
        public Utils.ParametrizeableValue<Dimension> Bottom
        {
            // Bottom lives in slot 2.
            get { return m_segments[2]; }
            set
            {
                if (value == Bottom) return;

                if (value.Value.HasValue)
                {
                    if (value.Value.Value > ReportLayoutConstants.MaxPaddingSize ||
                        value.Value.Value < ReportLayoutConstants.ZeroDimension)
                        throw new ArgumentOutOfRangeException("value",
                            String.Format(Core.Resources.Strings.StyleValueNotInToleranceRangeofPadding,
                            new object[]
                                {
                                    ReportLayoutConstants.ZeroDimension.ToString(DimensionUnit.Point),
                                    ReportLayoutConstants.MaxPaddingSize.ToString(DimensionUnit.Point),
                                    ReportLayoutConstants.ZeroDimension.ToString(DimensionUnit.Mm),
                                    ReportLayoutConstants.MaxPaddingSize.ToString(DimensionUnit.Mm),
                                    ReportLayoutConstants.ZeroDimension.ToString(DimensionUnit.Cm),
                                    ReportLayoutConstants.MaxPaddingSize.ToString(DimensionUnit.Cm),
                                    ReportLayoutConstants.ZeroDimension.ToString(DimensionUnit.Inch),
                                    ReportLayoutConstants.MaxPaddingSize.ToString(DimensionUnit.Inch)
                                }));
                }

                // Same order as Left, keyed to the "Bottom" property name, with the old Bottom
                // captured before the store.
                using (var t = Tools.UndoServices.PropertyCommand<Utils.ParametrizeableValue<Dimension>>.CreateTransaction(UndoPolicy,
                                                                          Core.Resources.Strings.PaddingChanged,
                                                                          this,
                                                                          "Bottom",
                                                                          Bottom))
                {
                    SetSegment(BorderSegmentEnum.Bottom, value);
                    OnPropertyChanged("Bottom");

                    if (t != null)
                        t.Commit();
                }
            }
        }
    }

    #region TypeConverter

    /// <summary>
    /// Lets the property grid show a padding as one editable text and expand it into its four
    /// sides. It also supplies the InstanceDescriptor used by designer code serialization.
    /// </summary>
    sealed class ReportPaddingConverter : Tools.PropertyGridCustomize.ExpandablePropertiesConverter
    {
        /// <summary>
        /// Formats each side in ConvertTo; one instance serves every call on this converter.
        /// </summary>
        readonly Utils.DimensionConverter m_dimensionConverter = new Utils.DimensionConverter();

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) ||
                   base.CanConvertFrom(context, sourceType);
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // InstanceDescriptor is the form that designer code serializers request to rebuild an
            // object in generated code.
            return destinationType == typeof(InstanceDescriptor) ||
                base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Both null and blank text give a new padding with default sides.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                return new ReportPadding();
            }

            if (value is string)
            {
                string s = ((string)value).Trim();
                if (s.Length == 0)
                {
                    return new ReportPadding();
                }

                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }

                // Only the first character of the culture's list separator is used, for example
                // ',' in en-US or ';' in de-DE.
                char sep = culture.TextInfo.ListSeparator[0];
                // Splitting is expression-aware: '2pt, =IIf(a, 1, 2)' yields two parts, not four.
                string[] exps = StyleUtils.ReportExpressionSplit(s, sep);
                // More than four parts is a parse error; the message is the resource prefix
                // followed by the raw text.
                if (exps.Length == 0 || exps.Length > 4)
                {
                    throw new ArgumentException(Core.Resources.Strings.StyleTextParseFailedFormat + s);
                }

                // When the grid is editing a wrapped ReportWidget, the new padding is attached to
                // that widget's ReportStyle so later edits reach it; otherwise Owner stays null.
                var wrapper = context != null ? context.Instance as Tools.PropertyGridCustomize.CustomTypeDescriptorWrapper : null;
                var report = wrapper != null ? wrapper.Unwrap as ReportWidget : null;
                StyleDescriptor styles = null;
                if (report != null)
                {
                    styles = report.ReportStyle;
                }
                // Parts fill Left, Right, Top and Bottom in that order, and absent ones are null.
                // For example, '2pt, 4pt' sets Left from '2pt' and Right from '4pt', and builds
                // Top and Bottom from null. Owner is set after construction, so the constructor's
                // assignments notify nobody.
                return new ReportPadding(exps[0].Trim(),
                    exps.Length > 1 ? exps[1].Trim() : null,
                    exps.Length > 2 ? exps[2].Trim() : null,
                    exps.Length > 3 ? exps[3].Trim() : null) { Owner = styles };
            }
            // Any other source type goes to the base converter.
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A null target type is rejected before any conversion is attempted.
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType == typeof(string) && value is ReportPadding)
            {
                ReportPadding rpb = (ReportPadding)value;

                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }

                // The sides are joined with the list separator plus a space, for example ', ', in
                // Left, Right, Top, Bottom order. This matches the order ConvertFrom reads back,
                // and ConvertFrom trims each part.
                string sep = culture.TextInfo.ListSeparator + " ";
                string[] ext =
                    {
                        (string) m_dimensionConverter.ConvertTo(context, culture, rpb.Left, destinationType),
                        (string) m_dimensionConverter.ConvertTo(context, culture, rpb.Right, destinationType),
                        (string) m_dimensionConverter.ConvertTo(context, culture, rpb.Top, destinationType),
                        (string) m_dimensionConverter.ConvertTo(context, culture, rpb.Bottom, destinationType)
                    };

                // Text is produced only when at least one side is a non-zero dimension or a
                // non-empty value without a dimension. An all-zero or all-empty padding shows as
                // blank, and ConvertFrom turns blank back into a default padding.
                if ((rpb.Left.Value.HasValue && rpb.Left.Value.Value != ReportLayoutConstants.ZeroDimension)
                    || (!rpb.Left.Value.HasValue && !rpb.Left.IsEmpty)
                    || (rpb.Right.Value.HasValue && rpb.Right.Value.Value != ReportLayoutConstants.ZeroDimension)
                    || (!rpb.Right.Value.HasValue && !rpb.Right.IsEmpty)
                    || (rpb.Top.Value.HasValue && rpb.Top.Value.Value != ReportLayoutConstants.ZeroDimension)
                    || (!rpb.Top.Value.HasValue && !rpb.Top.IsEmpty)
                    || (rpb.Bottom.Value.HasValue && rpb.Bottom.Value.Value != ReportLayoutConstants.ZeroDimension)
                    || (!rpb.Bottom.Value.HasValue && !rpb.Bottom.IsEmpty)
                   )
                {
                    return string.Join(sep, ext);
                }

                return string.Empty;
            }

            if (destinationType == typeof(InstanceDescriptor) && value is ReportPadding)
            {
                ReportPadding rp = (ReportPadding)value;
                // Looks up the internal four-value constructor, non-public included, so that
                // generated code recreates the padding through it with the current sides.
                ConstructorInfo ctor = typeof(ReportPadding).GetConstructor(
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null,
                    new Type[]
                        {
                            typeof(Utils.ParametrizeableValue<Dimension>), typeof(Utils.ParametrizeableValue<Dimension>),
                            typeof(Utils.ParametrizeableValue<Dimension>), typeof(Utils.ParametrizeableValue<Dimension>)
                        },
                    null);

                // If the lookup fails, the request falls through to the base converter below.
                if (ctor != null)
                {
                    return new InstanceDescriptor(ctor, new object[] { rp.Left, rp.Right, rp.Top, rp.Bottom });
                }
            }

            // Any other target type or value is handed to the base converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Rebuilds a padding from the grid's per-property values through their string forms, so
        /// each of the four keys must be present and non-null. Because GetCreateInstanceSupported
        /// returns false, a grid following the TypeConverter contract doesn't call this.
        /// </summary>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            return new ReportPadding(
                    new Utils.ParametrizeableValue<Dimension>(propertyValues["Left"].ToString()),
                    new Utils.ParametrizeableValue<Dimension>(propertyValues["Right"].ToString()),
                    new Utils.ParametrizeableValue<Dimension>(propertyValues["Top"].ToString()),
                    new Utils.ParametrizeableValue<Dimension>(propertyValues["Bottom"].ToString())
                );
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
    #endregion

    /// <summary>
    /// Stateless string helpers shared by the style model.
    /// </summary>
    internal class StyleUtils
    {
        /// <summary>
        /// Turns a FontWeightEnum name into its stored form. Lighter, Normal, Bold and Bolder keep
        /// their names, and the other weights become the numbers 100 to 900; for example,
        /// 'SemiBold' gives '600'. Matching is case-sensitive, and null, empty or any unknown name
        /// gives 'Normal'.
        /// </summary>
        public static string GetFontWeightValue(string fontWeight)
        {
            if (!string.IsNullOrEmpty(fontWeight))
            {
                // A leading '=' marks an expression, which passes through untouched.
                if (fontWeight[0] == '=')
                {
                    return fontWeight;
                }

                // The default for a name that matches none of the checks below.
                string fontWeightResult = FontWeightEnum.Normal.ToString();

                if (fontWeight == FontWeightEnum.Lighter.ToString())
                {
                    fontWeightResult = FontWeightEnum.Lighter.ToString();
                }
                if (fontWeight == FontWeightEnum.Thin.ToString())
                {
                    fontWeightResult = "100";
                }
                if (fontWeight == FontWeightEnum.ExtraLight.ToString())
                {
                    fontWeightResult = "200";
                }
                if (fontWeight == FontWeightEnum.Light.ToString())
                {
                    fontWeightResult = "300";
                }
                if (fontWeight == FontWeightEnum.Normal.ToString())
                {
                    fontWeightResult = FontWeightEnum.Normal.ToString();
                }
                if (fontWeight == FontWeightEnum.Medium.ToString())
                {
                    fontWeightResult = "500";
                }
                if (fontWeight == FontWeightEnum.SemiBold.ToString())
                {
                    fontWeightResult = "600";
                }
                if (fontWeight == FontWeightEnum.Bold.ToString())
                {
                    fontWeightResult = FontWeightEnum.Bold.ToString();
                }
                if (fontWeight == FontWeightEnum.ExtraBold.ToString())
                {
                    fontWeightResult = "800";
                }
                if (fontWeight == FontWeightEnum.Heavy.ToString())
                {
                    fontWeightResult = "900";
                }
                if (fontWeight == FontWeightEnum.Bolder.ToString())
                {
                    fontWeightResult = FontWeightEnum.Bolder.ToString();
                }

                return fontWeightResult;
            }
            else
            {
                return FontWeightEnum.Normal.ToString();
            }
        }

        /// <summary>
        /// The reverse of GetFontWeightValue: maps stored names and numbers back to FontWeightEnum
        /// names. It also accepts '400' and '700', which GetFontWeightValue never produces, and
        /// maps them to Normal and Bold. So GetFontWeightValue('Medium') gives '500', and this
        /// turns '500' back into 'Medium'.
        /// </summary>
        public static string SetFontWeightValue(string deserializedStr)
        {
            if (deserializedStr == "Lighter")
            {
                return FontWeightEnum.Lighter.ToString();
            }
            else if (deserializedStr == "100")
            {
                return FontWeightEnum.Thin.ToString();
            }
            else if (deserializedStr == "200")
            {
                return FontWeightEnum.ExtraLight.ToString();
            }
            else if (deserializedStr == "300")
            {
                return FontWeightEnum.Light.ToString();
            }
            else if (deserializedStr == "Normal")
            {
                return FontWeightEnum.Normal.ToString();
            }
            else if (deserializedStr == "400")
            {
                return FontWeightEnum.Normal.ToString();
            }
            else if (deserializedStr == "500")
            {
                return FontWeightEnum.Medium.ToString();
            }
            else if (deserializedStr == "600")
            {
                return FontWeightEnum.SemiBold.ToString();
            }
            else if (deserializedStr == "Bold")
            {
                return FontWeightEnum.Bold.ToString();
            }
            else if (deserializedStr == "700")
            {
                return FontWeightEnum.Bold.ToString();
            }
            else if (deserializedStr == "800")
            {
                return FontWeightEnum.ExtraBold.ToString();
            }
            else if (deserializedStr == "900")
            {
                return FontWeightEnum.Heavy.ToString();
            }
            else if (deserializedStr == "Bolder")
            {
                return FontWeightEnum.Bolder.ToString();
            }
            else
            {
                // Anything else comes back unchanged, including expressions, null and unlisted
                // numbers such as '450'.
                return deserializedStr;
            }
        }

        /// <summary>
        /// Scanner states for ReportExpressionSplit: outside everything, inside a top-level quoted
        /// string, inside parentheses, and inside a quoted string within parentheses.
        /// </summary>
        enum ExpressionStatus
        {
            Normal = 0,
            Quotation = 1,
            Brace = 2,
            BraceQuotation = 3
        }

        /// <summary>
        /// Splits on the separator only at top level; separators inside double-quoted text or
        /// inside parentheses of any depth stay in the current piece. Each piece is trimmed. With
        /// ',', the text 'a, =F(x, "1,2"), b' gives 'a', '=F(x, "1,2")' and 'b'. The expression
        /// must not be null.
        /// </summary>
        public static string[] ReportExpressionSplit(string expression, char separator)
        {
            ExpressionStatus status = ExpressionStatus.Normal;
            // Counts open parentheses while in Brace, and reaching zero on ')' returns to Normal.
            // An unclosed '(' keeps the rest of the text in one piece.
            int expressionDepth = 0;
            ArrayList results = new ArrayList();
            StringBuilder buffer = new StringBuilder();
            int exLen = expression.Length;
            for (int i = 0; i < exLen; i++)
            {
                char ch = expression[i];
                // Nothing follows this switch inside the loop, so break and continue both move on
                // to the next character.
                switch (status)
                {
                    case ExpressionStatus.Normal:
                        if (ch == separator)
                        {
                            // A piece is kept here even when it is empty, so ',a' gives '' and
                            // 'a'.
                            results.Add(buffer.ToString().Trim());
                            buffer = new StringBuilder();
                        }
                        else if (ch == '"')
                        {
                            buffer.Append(ch);
                            // A doubled quote is an escaped quote and leaves the state unchanged,
                            // while a single quote opens a string. A quote as the last character
                            // is just appended.
                            if (i < exLen - 1)
                            {
                                if (expression[i + 1] == '"')
                                {
                                    buffer.Append(expression[i + 1]);
                                    i++;
                                }
                                else
                                {
                                    status = ExpressionStatus.Quotation;
                                    continue;
                                }
                            }
                        }
                        else if (ch == '(')
                        {
                            buffer.Append(ch);
                            expressionDepth++;
                            status = ExpressionStatus.Brace;
                        }
                        else
                        {
                            buffer.Append(ch);
                        }
                        break;

                    case ExpressionStatus.Quotation:
                        // Everything up to and including the closing quote is copied verbatim,
                        // separators included.
                        buffer.Append(ch);
                        if (ch == '"')
                        {
                            status = ExpressionStatus.Normal;
                        }
                        continue;
                    // Inside parentheses every character is copied, and only '(', ')' and the
                    // double quote change the state or depth.
                    case ExpressionStatus.Brace:
                        buffer.Append(ch);
                        switch (ch)
                        {
                            case '(':
                                expressionDepth++;
                                continue;
                            case ')':
                                expressionDepth--;
                                if (expressionDepth == 0)
                                {
                                    status = ExpressionStatus.Normal;
                                }
                                continue;

                            case '"':
                                break;

                            default:
                                continue;
                        }
                        // A quote inside parentheses: a doubled quote is an escaped quote,
                        // otherwise a quoted string opens. A quote as the final character changes
                        // nothing.
                        if (i < exLen - 1)
                        {
                            if (expression[i + 1] == '"')
                            {
                                buffer.Append(expression[i + 1]);
                                i++;
                            }
                            else
                            {
                                status = ExpressionStatus.BraceQuotation;
                            }
                            continue;
                        }
                        break;

                    // Copies until the closing quote, then returns to Brace with the depth
                    // unchanged, so parentheses inside the string are not counted.
                    case ExpressionStatus.BraceQuotation:
                        buffer.Append(ch);
                        if (ch == '"')
                        {
                            status = ExpressionStatus.Brace;
                        }
                        break;
                }
            }

            // The last piece is added only if the buffer holds something, so a trailing separator
            // adds no empty piece. 'a,' gives just 'a', while 'a, ' gives 'a' and '' because the
            // space fills the buffer before trimming.
            if (buffer.Length > 0)
            {
                results.Add(buffer.ToString().Trim());
            }

            string[] ret = new string[results.Count];
            results.CopyTo(ret);
            return ret;
        }
    }

    #region StyleConverter

    /// <summary>
    /// Supplies TextAlignEnum and the default name 'Left' to the shared enum converter.
    /// </summary>
    class TextAlignConverter : Utils.EnumPropertiesConverter
    {
        protected override Type EnumType
        {
            get { return typeof(TextAlignEnum); }
        }

        protected override string DefaultValue
        {
            get { return TextAlignEnum.Left.ToString(); }
        }
    }
    #endregion

    #region StyleEditor

    /// <summary>
    /// Offers the four text alignments as fixed choices in the expression editor. Each part's code
    /// is the alignment name itself, display and description share one localized string, and none
    /// is marked as a control association.
    /// </summary>
    class TextAlignTypeEditor : Utils.ExpressionTypeEditor
    {
        protected override ExpressionEditor.ExtendExpressionPart[] ExpressionParts
        {
            get
            {
                // A new array is built on every read.
                return new[]
                    {
                        new ExpressionEditor.ExtendExpressionPart(Core.Resources.Strings.StyleTextAlignLeft,
                            "Left",
                            Core.Resources.Strings.StyleTextAlignLeft, false),
                        new ExpressionEditor.ExtendExpressionPart(Core.Resources.Strings.StyleTextAlignRight,
                            "Right",
                            Core.Resources.Strings.StyleTextAlignRight, false),
                        new ExpressionEditor.ExtendExpressionPart(Core.Resources.Strings.StyleTextAlignCenter,
                            "Center",
                            Core.Resources.Strings.StyleTextAlignCenter, false),
                        new ExpressionEditor.ExtendExpressionPart(Core.Resources.Strings.StyleTextAlignGeneral,
                            "General",
                            Core.Resources.Strings.StyleTextAlignGeneral, false)};
            }
        }
    }
    #endregion
}

namespace Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor
{
    /// <summary>
    /// An ExpressionPart with an extra IsControlAssociation flag, taken from the constructor's show
    /// argument.
    /// </summary>
    public class ExtendExpressionPart : ExpressionPart
    {
        readonly bool m_isControlAssociation;

        public ExtendExpressionPart(string display, string code, string description, bool show)
            :
            base(display, code, description)
        {
            m_isControlAssociation = show;
        }

        /// <summary>
        /// Returns the display name, so list controls that render items with ToString show the
        /// localized text.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        public bool IsControlAssociation
        {
            get { return m_isControlAssociation; }
        }
    }

    /// <summary>
    /// Immutable triple of display text, code and description. The constructor takes them as
    /// display, code, description, which differs from the property order.
    /// </summary>
    public class ExpressionPart
    {
        readonly string _code;
        readonly string _description;
        readonly string _displayName;

        public ExpressionPart(string display, string code, string description)
        {
            _displayName = display;
            _code = code;
            _description = description;
        }

        public string Code
        {
            get { return _code; }
        }

        public string Description
        {
            get { return _description; }
        }

        public string DisplayName
        {
            get { return _displayName; }
        }
    }
}
