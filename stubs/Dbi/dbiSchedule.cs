// Stand-in for the DBI schedule control: a plain WinForms Gantt chart. A list of rows left of a splitter,
// a ruler and bars on the right, painted by its own OnPaint (so that DrawToBitmap and printing show it),
// driven by the mouse: click, double-click, drag a bar to move it, drag its end to size it, drag across
// an empty row to insert one, drag the splitter, hover for tooltips.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;

namespace Dbi.WinControl.Schedule
{
    public class dbiSchedule : Control
    {
        public delegate void EventAfterTimeBarMovedHandler(object sender, AfterTimeBarMovedEventArgs e);
        public delegate void EventAfterTimeBarSizedHandler(object sender, AfterTimeBarSizedEventArgs e);
        public delegate void EventBeforeTimeBarInsertHandler(object sender, BeforeTimeBarInsertEventArgs e);
        public delegate void EventBeforeToolTipsHandler(object sender, BeforeToolTipsEventArgs e);
        public delegate void EventListClickHandler(object sender, ListClickEventArgs e);
        public delegate void EventListDoubleClickHandler(object sender, ListDoubleClickEventArgs e);
        public delegate void EventTimeBarClickHandler(object sender, TimeBarClickEventArgs e);
        public delegate void EventTimeBarDoubleClickHandler(object sender, TimeBarDoubleClickEventArgs e);

        public event EventHandler ListWidthChanged;
        public event EventAfterTimeBarMovedHandler AfterTimeBarMoved;
        public event EventAfterTimeBarSizedHandler AfterTimeBarSized;
        public event EventBeforeTimeBarInsertHandler BeforeTimeBarInsert;
        public event EventBeforeToolTipsHandler BeforeToolTips;
        public event EventListClickHandler ListClick;
        public event EventListDoubleClickHandler ListDoubleClick;
        public event EventTimeBarClickHandler TimeBarClick;
        public event EventTimeBarDoubleClickHandler TimeBarDoubleClick;

        private enum Drag { None, Splitter, Move, Size, Insert }

        private readonly HScrollBar hScroll = new HScrollBar();
        private readonly VScrollBar vScroll = new VScrollBar();
        private readonly ToolTip toolTip = new ToolTip();
        private int listWidth = 250;
        private int timeDistance = 25;
        private int activeSchedule;
        private DateTime viewStart = DateTime.Today;
        private dbiTimeBarItem selectedBar;
        private dbiScheduleItem selectedRow;
        private object tipTarget;
        private Drag drag;
        private int downX, dragX;
        private dbiScheduleItem dragRow;
        private dbiTimeBarItem dragBar;
        private DateTime dragStart, dragEnd;

        public dbiSchedule()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            Items = new dbiScheduleItemCollection(this, null);
            TimeBarStyles = new dbiTimeBarStyleCollection();
            Schedules = new List<dbiScheduleObject>();
            Columns = new List<dbiColumnItem>();
            WeekendDays = new List<DayOfWeek>();
            Culture = CultureInfo.CurrentCulture;
            SplitterBarWidth = 4;
            GridFrequency = 30;
            ListForeColor = Color.Black;
            hScroll.Dock = DockStyle.Bottom;
            vScroll.Dock = DockStyle.Right;
            hScroll.Scroll += delegate { viewStart = ActiveRuler.Start.AddDays(hScroll.Value * StepDays); Invalidate(); };
            vScroll.Scroll += delegate { Invalidate(); };
            Controls.Add(hScroll);
            Controls.Add(vScroll);
        }

        public dbiScheduleItemCollection Items { get; private set; }
        public dbiTimeBarStyleCollection TimeBarStyles { get; private set; }
        public List<dbiScheduleObject> Schedules { get; private set; }
        public List<dbiColumnItem> Columns { get; private set; }
        public List<DayOfWeek> WeekendDays { get; private set; }
        public CultureInfo Culture { get; set; }
        public string[] MonthNames { get; set; }
        public string PrintTitle { get; set; }
        public string PrintSubTitle { get; set; }
        public string PrintPageText { get; set; }
        public int GridFrequency { get; set; }
        public bool SnapToGrid { get; set; }
        public bool TipsOnOverBar { get; set; }
        public int DefaultStyle { get; set; }
        public int SplitterBarWidth { get; set; }
        public Color SplitterBarColor { get; set; }
        public Color ListBackColor { get; set; }
        public Color ListForeColor { get; set; }
        public bool AlternateColor { get; set; }
        public Color AltColorOdd { get; set; }
        public bool HorzGridLines { get; set; }
        public Color HorzGridColor { get; set; }
        public bool VertGridLines { get; set; }
        public Color VertGridColor { get; set; }
        public Color HeaderBackColor { get; set; }
        public Color HeaderBackColorTo { get; set; }
        public Color SelectedBackColor { get; set; }
        public Color BarSelectBorderColor { get; set; }
        public Color BarSelectBackColor { get; set; }
        public Color BarSelectBackColorTo { get; set; }
        public Color BarSelectForeColor { get; set; }
        public Color BorderColor { get; set; }
        public Dbi.enumBorderType BorderType { get; set; }
        public Color CurrentTimeColor { get; set; }
        public Color CurrentTimeColorTo { get; set; }
        public bool CurrentTimeLine { get; set; }
        public Color GuideSelectColor { get; set; }
        public ContentAlignment HeaderAlign { get; set; }
        public Dbi.enumBorderType HeaderBorder { get; set; }
        public Color HeaderColor { get; set; }
        public Dbi.enumFillType HeaderFillType { get; set; }
        public int ItemHeightOffset { get; set; }
        public Color MaskColor { get; set; }
        public enumPrintListFormat PrintListFormat { get; set; }
        public int PrintTimeDistance { get; set; }
        public Color RulerSelectColor { get; set; }
        public bool TextIntoView { get; set; }
        public Color TimeBarBackColor { get; set; }
        public Color TitleBackColorTo { get; set; }
        public Dbi.enumFillType TitleFillType { get; set; }

        /// <summary>Width of the list left of the splitter; raises ListWidthChanged when it changes.</summary>
        public int ListWidth
        {
            get { return listWidth; }
            set
            {
                if (value == listWidth) return;
                listWidth = value;
                Invalidate();
                if (ListWidthChanged != null) ListWidthChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Pixels per unit of the active ruler.</summary>
        public int TimeDistance
        {
            get { return timeDistance; }
            set { timeDistance = Math.Max(1, value); Invalidate(); }
        }

        public int ActiveSchedule
        {
            get { return activeSchedule; }
            set { activeSchedule = value; Invalidate(); }
        }

        /// <summary>Scrolls the chart so that the date stands offset pixels right of its left edge.</summary>
        public void ScrollToDateTime(DateTime date, int offset)
        {
            viewStart = date.AddDays(-offset * UnitDays / timeDistance);
            Invalidate();
        }

        public void Print()
        {
            using (PrintDocument document = CreatePrintDocument())
                document.Print();
        }

        public void PrintPreview()
        {
            using (PrintDocument document = CreatePrintDocument())
            using (PrintPreviewDialog dialog = new PrintPreviewDialog { Document = document })
                dialog.ShowDialog();
        }

        // ---------------------------------------------------------------- layout and time

        private dbiScheduleObject ActiveRuler
        {
            get { return activeSchedule < Schedules.Count ? Schedules[activeSchedule] : (Schedules.Count > 0 ? Schedules[0] : new dbiScheduleObject { TimeType = enumTimeType.Days }); }
        }

        private double UnitDays
        {
            get
            {
                switch (ActiveRuler.TimeType)
                {
                    case enumTimeType.Hours: return 1.0 / 24;
                    case enumTimeType.Weeks: return 7;
                    case enumTimeType.Months: return 365.25 / 12;
                    case enumTimeType.Years: return 365.25;
                    default: return 1;
                }
            }
        }

        /// <summary>A bar moves by whole steps: hours on an hour ruler, days otherwise.</summary>
        private double StepDays
        {
            get { return ActiveRuler.TimeType == enumTimeType.Hours ? 1.0 / 24 : 1; }
        }

        private int HeaderHeight { get { return 2 * (Font.Height + 4); } }
        private int RowHeight { get { return Font.Height + 8 + ItemHeightOffset; } }
        private int ChartLeft { get { return listWidth + SplitterBarWidth; } }

        private float X(DateTime time)
        {
            return ChartLeft + (float)((time - viewStart).TotalDays / UnitDays * timeDistance);
        }

        private DateTime Snap(DateTime time)
        {
            return StepDays < 1 ? time.Date.AddHours(time.Hour) : time.Date;
        }

        private DateTime TimeAt(int x)
        {
            return viewStart.AddDays((double)(x - ChartLeft) / timeDistance * UnitDays);
        }

        private int Steps(int pixels)
        {
            return (int)Math.Round(pixels / (timeDistance * StepDays / UnitDays));
        }

        private List<dbiScheduleItem> Rows()
        {
            List<dbiScheduleItem> rows = new List<dbiScheduleItem>();
            AddRows(rows, Items);
            return rows;
        }

        private static void AddRows(List<dbiScheduleItem> rows, dbiScheduleItemCollection items)
        {
            foreach (dbiScheduleItem item in items)
            {
                rows.Add(item);
                if (item.Expanded) AddRows(rows, item.Items);
            }
        }

        private int Depth(dbiScheduleItem item)
        {
            return item.Parent == null ? 0 : 1 + Depth(item.Parent);
        }

        private Rectangle BarBounds(dbiTimeBarItem bar, int rowTop)
        {
            dbiTimeBarStyle style = StyleOf(bar);
            int height = style.BarHeight > 0 ? style.BarHeight : RowHeight - 6;
            int x1 = (int)Math.Max(-10000, Math.Min(100000, X(bar.Start)));
            if (style.Milestone)
            {
                int size = RowHeight - 6;
                return new Rectangle(x1 - size / 2, rowTop + 3, size, size);
            }
            int x2 = (int)Math.Max(-10000, Math.Min(100000, X(bar.End)));
            return new Rectangle(x1, rowTop + (RowHeight - height) / 2 + style.VerticalOffset, Math.Max(2, x2 - x1), height);
        }

        private dbiTimeBarStyle StyleOf(dbiTimeBarItem bar)
        {
            return bar.Style >= 0 && bar.Style < TimeBarStyles.Count ? TimeBarStyles[bar.Style] : new dbiTimeBarStyle();
        }

        /// <summary>The row under y, with its top; null over the ruler or below the last row.</summary>
        private dbiScheduleItem RowAt(int y, out int rowTop)
        {
            List<dbiScheduleItem> rows = Rows();
            int index = y < HeaderHeight ? -1 : vScroll.Value + (y - HeaderHeight) / RowHeight;
            rowTop = HeaderHeight + (index - vScroll.Value) * RowHeight;
            return index >= 0 && index < rows.Count ? rows[index] : null;
        }

        private dbiTimeBarItem BarAt(dbiScheduleItem row, int rowTop, int x)
        {
            for (int i = row.TimeBars.Count - 1; i >= 0; i--)
            {
                Rectangle r = BarBounds(row.TimeBars[i], rowTop);
                if (x >= r.Left - 2 && x <= r.Right + 2) return row.TimeBars[i];
            }
            return null;
        }

        // ---------------------------------------------------------------- mouse and keys

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (e.Button != MouseButtons.Left) return;
            downX = dragX = e.X;
            if (e.X >= listWidth && e.X < ChartLeft)
            {
                drag = Drag.Splitter;
                return;
            }
            int rowTop;
            dbiScheduleItem row = RowAt(e.Y, out rowTop);
            if (row == null) return;
            selectedRow = row;
            if (e.X < listWidth)
            {
                if (ListClick != null) ListClick(this, new ListClickEventArgs { ScheduleItem = row });
            }
            else
            {
                dbiTimeBarItem bar = BarAt(row, rowTop, e.X);
                dragRow = row;
                if (bar == null)
                    drag = Drag.Insert;
                else
                {
                    selectedBar = bar;
                    if (TimeBarClick != null) TimeBarClick(this, new TimeBarClickEventArgs { TimeBarItem = bar, ScheduleItem = row });
                    if (!bar.ReadOnly)
                    {
                        drag = (!StyleOf(bar).Milestone && e.X >= BarBounds(bar, rowTop).Right - 4) ? Drag.Size : Drag.Move;
                        dragBar = bar;
                        dragStart = bar.Start;
                        dragEnd = bar.End;
                    }
                }
            }
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            dragX = e.X;
            TimeSpan delta = TimeSpan.FromDays(Steps(e.X - downX) * StepDays);
            switch (drag)
            {
                case Drag.Move:
                    dragBar.Start = dragStart + delta;
                    dragBar.End = dragEnd + delta;
                    break;
                case Drag.Size:
                    dragBar.End = dragEnd + delta > dragStart ? dragEnd + delta : dragStart;
                    break;
                case Drag.None:
                    ShowTip(e.X, e.Y);
                    return;
            }
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Drag was = drag;
            drag = Drag.None;
            switch (was)
            {
                case Drag.Splitter:
                    ListWidth = Math.Max(20, Math.Min(Width - 40, e.X));
                    break;
                case Drag.Move:
                    if ((dragBar.Start != dragStart) && AfterTimeBarMoved != null)
                        AfterTimeBarMoved(this, new AfterTimeBarMovedEventArgs { TimeBarItem = dragBar, ScheduleItemFrom = dragRow });
                    break;
                case Drag.Size:
                    if ((dragBar.End != dragEnd) && AfterTimeBarSized != null)
                        AfterTimeBarSized(this, new AfterTimeBarSizedEventArgs { TimeBarItem = dragBar, ScheduleItem = dragRow });
                    break;
                case Drag.Insert:
                    if (Math.Abs(e.X - downX) >= 3)
                    {
                        DateTime start = Snap(TimeAt(Math.Min(e.X, downX)));
                        DateTime end = Snap(TimeAt(Math.Max(e.X, downX))).AddDays(StepDays);
                        dbiTimeBarItem bar = new dbiTimeBarItem { Start = start, End = end, Style = DefaultStyle };
                        BeforeTimeBarInsertEventArgs args = new BeforeTimeBarInsertEventArgs { ScheduleItem = dragRow, TimeBarItem = bar, AllowInsert = true };
                        if (BeforeTimeBarInsert != null) BeforeTimeBarInsert(this, args);
                        if (args.AllowInsert) dragRow.TimeBars.Add(bar);
                    }
                    break;
            }
            Invalidate();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int rowTop;
            dbiScheduleItem row = RowAt(e.Y, out rowTop);
            if (row == null) return;
            if (e.X < listWidth)
            {
                if (ListDoubleClick != null) ListDoubleClick(this, new ListDoubleClickEventArgs { ScheduleItem = row });
                return;
            }
            dbiTimeBarItem bar = e.X >= ChartLeft ? BarAt(row, rowTop, e.X) : null;
            if (bar != null && TimeBarDoubleClick != null)
                TimeBarDoubleClick(this, new TimeBarDoubleClickEventArgs { TimeBarItem = bar, ScheduleItem = row });
        }

        private void ShowTip(int x, int y)
        {
            int rowTop;
            dbiScheduleItem row = RowAt(y, out rowTop);
            dbiTimeBarItem bar = row != null && x >= ChartLeft && TipsOnOverBar ? BarAt(row, rowTop, x) : null;
            object target = x < listWidth ? (object)row : bar;
            if (target == tipTarget) return;
            tipTarget = target;
            string text = null;
            if (target != null)
            {
                BeforeToolTipsEventArgs args = new BeforeToolTipsEventArgs
                {
                    TipsType = bar == null ? enumTipsType.OnList : enumTipsType.OnBar,
                    ScheduleItem = row,
                    TimeBarItem = bar,
                    Text = bar == null ? row.Text.Replace(";", "  ") : row.GetCellText(0) + Environment.NewLine + bar.Start.ToShortDateString() + " - " + bar.End.ToShortDateString()
                };
                if (BeforeToolTips != null) BeforeToolTips(this, args);
                text = args.Text;
            }
            toolTip.SetToolTip(this, text);
        }

        // ---------------------------------------------------------------- painting

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            List<dbiScheduleItem> rows = Rows();
            UpdateScrollBars(rows.Count);
            Render(e.Graphics, rows, ClientSize.Width - vScroll.Width, ClientSize.Height - hScroll.Height, vScroll.Value);
            if (drag == Drag.Splitter)
                e.Graphics.DrawLine(Pens.Black, dragX, 0, dragX, Height);
            if (drag == Drag.Insert && Math.Abs(dragX - downX) >= 3)
                e.Graphics.DrawRectangle(Pens.Black, Math.Min(dragX, downX), HeaderHeight, Math.Abs(dragX - downX), Height - HeaderHeight);
        }

        private void UpdateScrollBars(int rows)
        {
            dbiScheduleObject ruler = ActiveRuler;
            int visible = (int)((ClientSize.Width - vScroll.Width - ChartLeft) * UnitDays / timeDistance / StepDays);
            hScroll.Maximum = Math.Max(0, (int)((ruler.End - ruler.Start).TotalDays / StepDays));
            hScroll.LargeChange = Math.Max(1, visible);
            hScroll.Value = Math.Max(0, Math.Min(hScroll.Maximum, (int)((viewStart - ruler.Start).TotalDays / StepDays)));
            vScroll.LargeChange = Math.Max(1, (ClientSize.Height - hScroll.Height - HeaderHeight) / RowHeight);
            vScroll.Maximum = Math.Max(0, rows - 1);
            vScroll.Value = Math.Max(0, Math.Min(vScroll.Value, Math.Max(0, rows - vScroll.LargeChange)));
        }

        /// <summary>Draws ruler, list, chart and bars into width x height from firstRow on.</summary>
        private void Render(Graphics g, List<dbiScheduleItem> rows, int width, int height, int firstRow)
        {
            dbiScheduleObject ruler = ActiveRuler;
            int header = HeaderHeight, rowHeight = RowHeight, chartLeft = ChartLeft;
            Rectangle chart = new Rectangle(chartLeft, header, Math.Max(1, width - chartLeft), Math.Max(1, height - header));
            using (SolidBrush back = new SolidBrush(BackColor))
                g.FillRectangle(back, 0, 0, width, height);

            // chart background: watermark, weekends, week lines, rows
            g.SetClip(chart);
            if (ruler.BackgroundImage != null)
                g.DrawImage(ruler.BackgroundImage, chart.Left + (chart.Width - ruler.BackgroundImage.Width) / 2, chart.Top + (chart.Height - ruler.BackgroundImage.Height) / 2);
            DateTime first = TimeAt(chartLeft).Date, last = TimeAt(width).Date;
            float dayWidth = (float)(timeDistance / UnitDays);
            if (dayWidth >= 2 && !ruler.WeekendColor.IsEmpty && ruler.WeekendColor.A > 0)
                using (SolidBrush weekend = new SolidBrush(Color.FromArgb(90, ruler.WeekendColor)))
                    for (DateTime day = first; day <= last; day = day.AddDays(1))
                        if (WeekendDays.Contains(day.DayOfWeek))
                            g.FillRectangle(weekend, X(day), header, dayWidth, chart.Height);
            if (ruler.DisplayTimeLines && ruler.TimeLineBreak > 0 && dayWidth * ruler.TimeLineBreak >= 4)
                using (Pen line = new Pen(ruler.TimeLineColor.IsEmpty ? Color.LightGray : ruler.TimeLineColor))
                {
                    DateTime origin = ruler.Start.Date.AddDays(ruler.TimeLineStart);
                    DateTime week = origin.AddDays(Math.Floor((first - origin).TotalDays / ruler.TimeLineBreak) * ruler.TimeLineBreak);
                    for (; week <= last; week = week.AddDays(ruler.TimeLineBreak))
                        g.DrawLine(line, X(week), header, X(week), height);
                }
            for (int i = firstRow, top = header; i < rows.Count && top < height; i++, top += rowHeight)
            {
                if (rows[i] == selectedRow)
                    using (SolidBrush selected = new SolidBrush(Color.FromArgb(60, SelectedBackColor.IsEmpty ? Color.LightGray : SelectedBackColor)))
                        g.FillRectangle(selected, 0, top, width, rowHeight);
                foreach (dbiTimeBarItem bar in rows[i].TimeBars)
                    DrawBar(g, bar, top);
                if (HorzGridLines)
                    using (Pen grid = new Pen(HorzGridColor.IsEmpty ? Color.LightGray : HorzGridColor))
                        g.DrawLine(grid, chartLeft, top + rowHeight - 1, width, top + rowHeight - 1);
            }
            g.ResetClip();

            DrawRuler(g, ruler, width, first, last);
            DrawList(g, rows, firstRow, height);
            using (SolidBrush splitter = new SolidBrush(SplitterBarColor.IsEmpty ? Color.DimGray : SplitterBarColor))
                g.FillRectangle(splitter, listWidth, 0, SplitterBarWidth, height);
        }

        private void DrawRuler(Graphics g, dbiScheduleObject ruler, int width, DateTime first, DateTime last)
        {
            int half = HeaderHeight / 2;
            Rectangle area = new Rectangle(ChartLeft, 0, Math.Max(1, width - ChartLeft), HeaderHeight);
            using (LinearGradientBrush fill = new LinearGradientBrush(area, Color.White, ruler.RulerBackColorTo.IsEmpty ? Color.LightSteelBlue : ruler.RulerBackColorTo, LinearGradientMode.Vertical))
                g.FillRectangle(fill, area);
            g.SetClip(area);
            DateTime unit = UnitStart(ruler.TimeType, first.AddDays(-UnitDays));
            string lastGroup = null;
            for (; unit <= last.AddDays(1); unit = NextUnit(ruler.TimeType, unit))
            {
                float x = X(unit), w = X(NextUnit(ruler.TimeType, unit)) - x;
                g.DrawLine(Pens.Gray, x, half, x, HeaderHeight);
                string label = UnitLabel(ruler, unit);
                if (g.MeasureString(label, Font).Width <= w)
                    g.DrawString(label, Font, Brushes.Black, x + 1, half + 2);
                string group = unit.ToString(GroupFormat(ruler), Culture);
                if (group != lastGroup)
                {
                    g.DrawLine(Pens.Gray, x, 0, x, half);
                    g.DrawString(unit.ToString(ruler.DateFormat ?? "d", Culture), Font, Brushes.Black, Math.Max(x, ChartLeft) + 1, 2);
                    lastGroup = group;
                }
            }
            g.ResetClip();
            g.DrawLine(Pens.Gray, ChartLeft, HeaderHeight - 1, width, HeaderHeight - 1);
        }

        private static string GroupFormat(dbiScheduleObject ruler)
        {
            switch (ruler.TimeType)
            {
                case enumTimeType.Hours: return "yyyyMMdd";
                case enumTimeType.Days:
                case enumTimeType.Weeks: return "yyyyMM";
                default: return "yyyy";
            }
        }

        private string UnitLabel(dbiScheduleObject ruler, DateTime unit)
        {
            switch (ruler.TimeType)
            {
                case enumTimeType.Hours: return unit.ToString(ruler.TimeFormat ?? "HH:mm", Culture);
                case enumTimeType.Months: return MonthNames != null && MonthNames.Length >= 12 ? MonthNames[unit.Month - 1] : unit.ToString("MMM", Culture);
                case enumTimeType.Years: return unit.ToString("yyyy", Culture);
                default: return unit.Day.ToString(Culture);
            }
        }

        private static DateTime UnitStart(enumTimeType type, DateTime time)
        {
            switch (type)
            {
                case enumTimeType.Hours: return time.Date.AddHours(time.Hour);
                case enumTimeType.Weeks: return time.Date.AddDays(-(((int)time.DayOfWeek + 6) % 7));
                case enumTimeType.Months: return new DateTime(time.Year, time.Month, 1);
                case enumTimeType.Years: return new DateTime(time.Year, 1, 1);
                default: return time.Date;
            }
        }

        private static DateTime NextUnit(enumTimeType type, DateTime unit)
        {
            switch (type)
            {
                case enumTimeType.Hours: return unit.AddHours(1);
                case enumTimeType.Weeks: return unit.AddDays(7);
                case enumTimeType.Months: return unit.AddMonths(1);
                case enumTimeType.Years: return unit.AddYears(1);
                default: return unit.AddDays(1);
            }
        }

        private void DrawList(Graphics g, List<dbiScheduleItem> rows, int firstRow, int height)
        {
            int header = HeaderHeight, rowHeight = RowHeight;
            g.SetClip(new Rectangle(0, 0, listWidth, height));
            using (SolidBrush back = new SolidBrush(ListBackColor.IsEmpty ? SystemColors.Window : ListBackColor))
                g.FillRectangle(back, 0, 0, listWidth, height);
            using (LinearGradientBrush fill = new LinearGradientBrush(new Rectangle(0, 0, Math.Max(1, listWidth), header), HeaderBackColor.IsEmpty ? Color.White : HeaderBackColor, HeaderBackColorTo.IsEmpty ? Color.LightSteelBlue : HeaderBackColorTo, LinearGradientMode.Vertical))
                g.FillRectangle(fill, 0, 0, listWidth, header);
            int x = 0;
            foreach (dbiColumnItem column in Columns)
            {
                g.DrawString(column.Text, Font, Brushes.Black, x + 2, header - Font.Height - 4);
                x += column.Width;
                g.DrawLine(Pens.Gray, x - 1, 0, x - 1, header);
            }
            for (int i = firstRow, top = header; i < rows.Count && top < height; i++, top += rowHeight)
            {
                dbiScheduleItem row = rows[i];
                if (row == selectedRow)
                    using (SolidBrush selected = new SolidBrush(SelectedBackColor.IsEmpty ? Color.LightGray : SelectedBackColor))
                        g.FillRectangle(selected, 0, top, listWidth, rowHeight);
                else if (AlternateColor && i % 2 == 1 && !AltColorOdd.IsEmpty)
                    using (SolidBrush alternate = new SolidBrush(AltColorOdd))
                        g.FillRectangle(alternate, 0, top, listWidth, rowHeight);
                using (SolidBrush fore = new SolidBrush(row.ForeColor.IsEmpty ? ListForeColor : row.ForeColor))
                {
                    if (row.Items.Count > 0 || row.Parent == null)
                        g.DrawString(row.Text, row.Font ?? Font, fore, 2 + 12 * Depth(row), top + 4);
                    else
                    {
                        x = 0;
                        for (int c = 0; c < Math.Max(1, Columns.Count); c++)
                        {
                            int w = c < Columns.Count ? Columns[c].Width : listWidth;
                            int indent = c == 0 ? 12 * Depth(row) : 0;
                            g.DrawString(row.GetCellText(c), row.Font ?? Font, fore, new RectangleF(x + 2 + indent, top + 4, Math.Max(1, w - 4 - indent), rowHeight - 4));
                            x += w;
                        }
                    }
                }
                if (HorzGridLines)
                    using (Pen grid = new Pen(HorzGridColor.IsEmpty ? Color.LightGray : HorzGridColor))
                        g.DrawLine(grid, 0, top + rowHeight - 1, listWidth, top + rowHeight - 1);
            }
            g.ResetClip();
        }

        private void DrawBar(Graphics g, dbiTimeBarItem bar, int rowTop)
        {
            dbiTimeBarStyle style = StyleOf(bar);
            Rectangle r = BarBounds(bar, rowTop);
            Color from = !bar.BackColor.IsEmpty ? bar.BackColor : (!style.BackColor.IsEmpty ? style.BackColor : Color.SteelBlue);
            Color to = !bar.BackColorTo.IsEmpty ? bar.BackColorTo : (!style.BackColorTo.IsEmpty ? style.BackColorTo : from);
            Pen border = bar == selectedBar ? new Pen(BarSelectBorderColor.IsEmpty ? Color.Black : BarSelectBorderColor, 2) : new Pen(style.BorderColor.IsEmpty ? Color.Gray : style.BorderColor);
            using (border)
            {
                if (style.Milestone)
                {
                    Point[] diamond = { new Point(r.Left + r.Width / 2, r.Top), new Point(r.Right, r.Top + r.Height / 2), new Point(r.Left + r.Width / 2, r.Bottom), new Point(r.Left, r.Top + r.Height / 2) };
                    using (SolidBrush fill = new SolidBrush(bar.BackColor.IsEmpty ? Color.Black : bar.BackColor))
                        g.FillPolygon(fill, diamond);
                    g.DrawPolygon(border, diamond);
                    return;
                }
                Brush brush;
                switch (style.FillType)
                {
                    case Dbi.enumFillType.Gradient_Vertical: brush = new LinearGradientBrush(r, from, to, LinearGradientMode.Vertical); break;
                    case Dbi.enumFillType.Gradient_Horizontal: brush = new LinearGradientBrush(r, from, to, LinearGradientMode.Horizontal); break;
                    case Dbi.enumFillType.DiagonalGradientHatch: brush = new HatchBrush(style.HatchStyle, to, from); break;
                    default: brush = new SolidBrush(from); break;
                }
                using (brush)
                    g.FillRectangle(brush, r);
                if (bar.PercentValue > 0)
                    g.FillRectangle(Brushes.DarkGray, r.Left, r.Bottom - 3, r.Width * Math.Min(100, bar.PercentValue) / 100, 3);
                g.DrawRectangle(border, r);
            }
        }

        // ---------------------------------------------------------------- printing

        private PrintDocument CreatePrintDocument()
        {
            PrintDocument document = new PrintDocument { DocumentName = PrintTitle ?? Name };
            int nextRow = 0, page = 0;
            document.BeginPrint += delegate { nextRow = 0; page = 0; };
            document.PrintPage += (sender, e) =>
            {
                // each page is drawn as on screen into a picture (two pixels per 1/100 inch), then printed
                Rectangle margins = e.MarginBounds;
                using (Bitmap picture = new Bitmap(margins.Width * 2, margins.Height * 2))
                {
                    using (Graphics g = Graphics.FromImage(picture))
                    using (Font title = new Font(Font.FontFamily, Font.Size + 6, FontStyle.Bold))
                    using (Font subTitle = new Font(Font.FontFamily, Font.Size + 2))
                    {
                        g.Clear(Color.White);
                        g.ScaleTransform(2, 2);
                        float top = 0;
                        g.DrawString(PrintTitle ?? "", title, Brushes.Black, 0, top);
                        top += title.GetHeight(g) + 2;
                        g.DrawString(PrintSubTitle ?? "", subTitle, Brushes.Black, 0, top);
                        top += subTitle.GetHeight(g) + 8;
                        page++;
                        float footer = Font.GetHeight(g) + 4;
                        g.DrawString((PrintPageText ?? "") + page, Font, Brushes.Black, 0, margins.Height - footer);
                        int width = Math.Max(ChartLeft + 50, ClientSize.Width - vScroll.Width);
                        float scale = Math.Min(1f, margins.Width / (float)width);
                        int rowsOnPage = Math.Max(1, (int)(((margins.Height - footer - top) / scale - HeaderHeight) / RowHeight));
                        List<dbiScheduleItem> rows = Rows();
                        g.TranslateTransform(0, top);
                        g.ScaleTransform(scale, scale);
                        Render(g, rows, width, HeaderHeight + Math.Min(rowsOnPage, Math.Max(1, rows.Count - nextRow)) * RowHeight, nextRow);
                        nextRow += rowsOnPage;
                        e.HasMorePages = nextRow < rows.Count;
                    }
                    e.Graphics.DrawImage(picture, margins);
                }
            };
            return document;
        }
    }
}
