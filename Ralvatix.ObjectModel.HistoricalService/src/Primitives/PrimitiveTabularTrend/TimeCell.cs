/*
 * Shows one timestamp as a tabular trend table cell, formatted with its time column's format under
 * the current culture. The column, time and assigned flag are not serialized, so a deserialized
 * cell has no column and empty text until one is set. SetValue stores a time and marks it
 * assigned; ResetValue only clears the flag. Drawing uses the column's font and alignment when a
 * column exists, and otherwise the base cell drawing.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using ComponentName = Ralvatix.ObjectModel.HistoricalService.Resources.Strings;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTabularTrend
{
    [Serializable]
    public class TimeCell : GraphicEngine.Primitives.PrimitiveTable.TableCell
    {
        /// <summary>
        /// After deserialization this is null until the TimeColumn setter assigns it.
        /// </summary>
        [NonSerialized]
        private TimeColumn m_timeColumn;
        [NonSerialized]
        private DateTime m_time;
        /// <summary>
        /// Separates "no value" from a stored DateTime, because m_time keeps its old value after
        /// ResetValue.
        /// </summary>
        [NonSerialized]
        private bool m_timeAssigned;
        protected TimeCell() { }
        internal TimeCell(TabularTrend owner, TimeColumn timeColumn)
            : base(owner)
        {
            if (timeColumn == null)
            {
                throw new ArgumentNullException("timeColumn");
            }
            this.m_timeColumn = timeColumn;
        }
        protected TimeCell(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        [System.ComponentModel.Browsable(false)]
        public TimeColumn TimeColumn
        {
            get
            {
                return this.m_timeColumn;
            }
            set
            {
                this.m_timeColumn = value;
            }
        }

        public override string Name
        {
            get
            {
                return ComponentName.TimeCell;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public override string Text
        {
            get
            {
                if (this.TimeColumn != null && this.m_timeAssigned)
                {
                    String format = new TrendTimeFormatConverter().ConvertToString(this.TimeColumn.TimeFormat);
                    return m_time.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        public void SetValue(DateTime time)
        {
            m_time = time;
            m_timeAssigned = true;
        }
        public void ResetValue()
        {
            m_timeAssigned = false;
        }

        public override void Draw(Graphics g)
        {
            if (this.TimeColumn != null)
            {
                DrawBkGround(g, FillColor);
                // The column's font wins, and the cell's own font is used only when the column's
                // is null.
                Font font = this.TimeColumn.TextFont ?? this.TextFont;
                DrawText(g, TextColor, font, this.TimeColumn.TextAlign);
            }
            else
            {
                base.Draw(g);
            }
        }

        public override object Clone()
        {
            TimeCell clone = (TimeCell)base.Clone();
            // Detaches the clone from the column, so until one is assigned it draws through
            // base.Draw and its Text is empty.
            clone.m_timeColumn = null;
            return clone;
        }
    }
}
