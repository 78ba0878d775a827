// Stand-in for the DBI schedule control: its enums, columns, rows, bars, bar styles, schedules (rulers) and event arguments.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Dbi
{
    public enum enumBorderType { none, flat, raised, sunken }

    public enum enumFillType { Solid, Gradient_Vertical, Gradient_Horizontal, DiagonalGradientHatch }
}

namespace Dbi.WinControl
{
    public enum enumDataType { String }

    /// <summary>A column of the list left of the chart.</summary>
    public class dbiColumnItem
    {
        public string Text { get; set; }
        public int Width { get; set; }
        public enumDataType DataType { get; set; }
    }
}

namespace Dbi.WinControl.Schedule
{
    public enum enumTimeType { Hours, Days, Weeks, Months, Years }

    public enum enumPrintListFormat { WholePage }

    public enum enumTipsType { OnList, OnBar }

    /// <summary>A row: its cells are the parts of Text separated by ';'.</summary>
    public class dbiScheduleItem
    {
        internal dbiSchedule Schedule;

        public dbiScheduleItem()
        {
            Text = "";
            Items = new dbiScheduleItemCollection(null, this);
            TimeBars = new dbiTimeBarCollection(this);
        }

        public string Text { get; set; }
        public dbiScheduleItemCollection Items { get; private set; }
        public dbiTimeBarCollection TimeBars { get; private set; }
        public dbiScheduleItem Parent { get; internal set; }
        public bool Expanded { get; private set; }
        public string Cargo { get; set; }
        public object Tag { get; set; }
        public int Data { get; set; }
        public bool ReadOnly { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }

        public void Expand()
        {
            Expanded = true;
            Invalidate();
        }

        public string GetCellText(int index)
        {
            string[] cells = Text.Split(';');
            return index < cells.Length ? cells[index] : "";
        }

        public void SetCellText(int index, string text)
        {
            List<string> cells = Text.Split(';').ToList();
            while (cells.Count <= index) cells.Add("");
            cells[index] = text;
            Text = string.Join(";", cells);
            Invalidate();
        }

        internal dbiSchedule Owner { get { return Schedule ?? (Parent == null ? null : Parent.Owner); } }

        internal void Invalidate()
        {
            if (Owner != null) Owner.Invalidate();
        }
    }

    public class dbiScheduleItemCollection : Collection<dbiScheduleItem>
    {
        private readonly dbiSchedule schedule;
        private readonly dbiScheduleItem parent;

        internal dbiScheduleItemCollection(dbiSchedule schedule, dbiScheduleItem parent)
        {
            this.schedule = schedule;
            this.parent = parent;
        }

        protected override void InsertItem(int index, dbiScheduleItem item)
        {
            item.Parent = parent;
            item.Schedule = schedule;
            base.InsertItem(index, item);
            Invalidate();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Invalidate();
        }

        /// <summary>Orders the rows by the given cells in turn, as text; their child rows too when recursive.</summary>
        public void Sort(int[] cells, bool ascending, bool recursive)
        {
            Comparison<dbiScheduleItem> compare = (a, b) =>
            {
                foreach (int cell in cells)
                {
                    int c = string.Compare(a.GetCellText(cell), b.GetCellText(cell), StringComparison.CurrentCulture);
                    if (c != 0) return ascending ? c : -c;
                }
                return 0;
            };
            List<dbiScheduleItem> sorted = this.OrderBy(i => i, Comparer<dbiScheduleItem>.Create(compare)).ToList();
            for (int i = 0; i < sorted.Count; i++) Items[i] = sorted[i];
            if (recursive)
                foreach (dbiScheduleItem item in sorted) item.Items.Sort(cells, ascending, true);
            Invalidate();
        }

        private void Invalidate()
        {
            if (schedule != null) schedule.Invalidate();
            else if (parent != null) parent.Invalidate();
        }
    }

    /// <summary>A bar from Start to End; BackColor and BackColorTo, when set, override its style's colours.</summary>
    public class dbiTimeBarItem
    {
        public dbiTimeBarItem()
        {
            EntryID = "";
            Cargo = "";
        }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public int Style { get; set; }
        public Color BackColor { get; set; }
        public Color BackColorTo { get; set; }
        public string EntryID { get; set; }
        public string Cargo { get; set; }
        public bool ReadOnly { get; set; }
        public int PercentValue { get; set; }
    }

    public class dbiTimeBarCollection : Collection<dbiTimeBarItem>
    {
        private readonly dbiScheduleItem row;

        internal dbiTimeBarCollection(dbiScheduleItem row)
        {
            this.row = row;
        }

        protected override void InsertItem(int index, dbiTimeBarItem item)
        {
            base.InsertItem(index, item);
            row.Invalidate();
        }
    }

    public class dbiTimeBarStyle
    {
        public Color BackColor { get; set; }
        public Color BackColorTo { get; set; }
        public Color BorderColor { get; set; }
        public Color ForeColor { get; set; }
        public int BarHeight { get; set; }
        public Dbi.enumFillType FillType { get; set; }
        public HatchStyle HatchStyle { get; set; }
        public int StartImage { get; set; }
        public Point StartImageOffset { get; set; }
        public int EndImage { get; set; }
        public Point EndImageOffset { get; set; }
        public int VerticalOffset { get; set; }
        /// <summary>Drawn as a diamond at the bar's start.</summary>
        public bool Milestone { get; set; }
    }

    public class dbiTimeBarStyleCollection : Collection<dbiTimeBarStyle>
    {
        /// <summary>Adds the style and returns its index.</summary>
        public new int Add(dbiTimeBarStyle style)
        {
            base.Add(style);
            return Count - 1;
        }
    }

    /// <summary>A ruler: its TimeType is the chart's unit, Start and End its time range.</summary>
    public class dbiScheduleObject
    {
        public enum enumFirstDayOfWeek { Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday }
        public enum enumMonthFormat { Dates, Weeks }
        public enum enumWeekFormat { Days }

        public dbiScheduleObject()
        {
            Visible = true;
            TimeLineBreak = 7;
        }

        public enumTimeType TimeType { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string DateFormat { get; set; }
        public string TimeFormat { get; set; }
        public Color WeekendColor { get; set; }
        public bool DisplayTimeLines { get; set; }
        public int TimeLineStart { get; set; }
        public int TimeLineBreak { get; set; }
        public Color TimeLineColor { get; set; }
        public Image BackgroundImage { get; set; }
        public enumFirstDayOfWeek FirstDayOfWeek { get; set; }
        public enumMonthFormat MonthFormat { get; set; }
        public enumWeekFormat WeekFormat { get; set; }
        public Color AltColorEven { get; set; }
        public Color AltColorOdd { get; set; }
        public Color BackColor { get; set; }
        public Color HeaderColor { get; set; }
        public Color RulerBackColor { get; set; }
        public Color RulerBackColorTo { get; set; }
        public Dbi.enumBorderType RulerBorder { get; set; }
        public Dbi.enumFillType RulerFillType { get; set; }
        public Color RulerForeColor { get; set; }
        public Color RulerLineColor { get; set; }
        public Color ScheduleLineColor { get; set; }
        public Color TimeBarDateColor { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public string Name { get; set; }
        public int TabIndex { get; set; }
        public bool Visible { get; set; }
    }

    public class TimeBarClickEventArgs : EventArgs
    {
        public dbiTimeBarItem TimeBarItem { get; internal set; }
        public dbiScheduleItem ScheduleItem { get; internal set; }
    }

    public class TimeBarDoubleClickEventArgs : TimeBarClickEventArgs { }

    public class AfterTimeBarSizedEventArgs : TimeBarClickEventArgs { }

    public class AfterTimeBarMovedEventArgs : EventArgs
    {
        public dbiTimeBarItem TimeBarItem { get; internal set; }
        public dbiScheduleItem ScheduleItemFrom { get; internal set; }
    }

    public class BeforeTimeBarInsertEventArgs : TimeBarClickEventArgs
    {
        public bool AllowInsert { get; set; }
    }

    public class ListClickEventArgs : EventArgs
    {
        public dbiScheduleItem ScheduleItem { get; internal set; }
    }

    public class ListDoubleClickEventArgs : ListClickEventArgs { }

    public class BeforeToolTipsEventArgs : TimeBarClickEventArgs
    {
        public enumTipsType TipsType { get; internal set; }
        public string Text { get; set; }
    }
}
