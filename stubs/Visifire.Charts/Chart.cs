// Stand-in for the Visifire chart library (not served by any package registry): only the members
// the analysis pages call. It draws the points of its series as plain columns or a plain pie, with
// their labels, and shows a point's ToolTipText under the mouse; nothing more.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Visifire.Charts
{
    public enum RenderAs
    {
        Column,
        Pie
    }

    public class DataPoint
    {
        public double YValue { get; set; }
        public string AxisXLabel { get; set; }
        public string LabelText { get; set; }
        public string ToolTipText { get; set; }
    }

    public class DataSeries : FrameworkElement
    {
        public DataSeries()
        {
            DataPoints = new ObservableCollection<DataPoint>();
        }

        public ObservableCollection<DataPoint> DataPoints { get; private set; }
        public RenderAs RenderAs { get; set; }
    }

    public class Chart : Control
    {
        readonly List<KeyValuePair<Geometry, DataPoint>> _hits = new List<KeyValuePair<Geometry, DataPoint>>();
        bool _view3D;

        public Chart()
        {
            Series = new ObservableCollection<DataSeries>();
            Series.CollectionChanged += (s, e) =>
            {
                foreach (DataSeries series in e.NewItems ?? new DataSeries[0])
                {
                    series.DataPoints.CollectionChanged += (s2, e2) => InvalidateVisual();
                }
                InvalidateVisual();
            };
            Background = Brushes.White;
        }

        public ObservableCollection<DataSeries> Series { get; set; }

        ///<summary>The stand-in draws flat in both cases; the value only redraws.</summary>
        public bool View3D
        {
            get { return _view3D; }
            set { _view3D = value; InvalidateVisual(); }
        }

        protected override void OnRender(DrawingContext dc)
        {
            dc.DrawRectangle(Background, null, new Rect(0, 0, ActualWidth, ActualHeight));
            _hits.Clear();
            DataSeries series = Series.FirstOrDefault();
            if (series == null || series.DataPoints.Count == 0 || ActualWidth < 20 || ActualHeight < 40)
            {
                return;
            }
            List<DataPoint> points = series.DataPoints.ToList();
            Brush[] brushes = { Brushes.SteelBlue, Brushes.IndianRed, Brushes.SeaGreen, Brushes.Goldenrod, Brushes.MediumPurple, Brushes.Teal, Brushes.Chocolate, Brushes.SlateGray };
            if (series.RenderAs == RenderAs.Pie)
            {
                double sum = points.Sum(p => Math.Max(0, p.YValue));
                double r = Math.Min(ActualWidth, ActualHeight) / 2 - 24;
                Point c = new Point(ActualWidth / 2, ActualHeight / 2);
                double angle = -Math.PI / 2;
                for (int i = 0; i < points.Count && sum > 0 && r > 0; i++)
                {
                    double sweep = Math.Max(0, points[i].YValue) / sum * 2 * Math.PI;
                    Point a = new Point(c.X + r * Math.Cos(angle), c.Y + r * Math.Sin(angle));
                    Point b = new Point(c.X + r * Math.Cos(angle + sweep), c.Y + r * Math.Sin(angle + sweep));
                    StreamGeometry slice = new StreamGeometry();
                    using (StreamGeometryContext ctx = slice.Open())
                    {
                        ctx.BeginFigure(c, true, true);
                        ctx.LineTo(a, false, false);
                        ctx.ArcTo(b, new Size(r, r), 0, sweep > Math.PI, SweepDirection.Clockwise, false, false);
                    }
                    dc.DrawGeometry(brushes[i % brushes.Length], new Pen(Brushes.White, 1), slice);
                    _hits.Add(new KeyValuePair<Geometry, DataPoint>(slice, points[i]));
                    double mid = angle + sweep / 2;
                    DrawText(dc, points[i].LabelText ?? points[i].AxisXLabel, new Point(c.X + r * 0.7 * Math.Cos(mid), c.Y + r * 0.7 * Math.Sin(mid)));
                    angle += sweep;
                }
                return;
            }
            double max = Math.Max(points.Max(p => p.YValue), 1);
            double width = ActualWidth / points.Count;
            double height = ActualHeight - 36;
            for (int i = 0; i < points.Count; i++)
            {
                double h = Math.Max(0, points[i].YValue) / max * height;
                Rect column = new Rect(i * width + width * 0.15, 16 + height - h, width * 0.7, h);
                dc.DrawRectangle(brushes[0], null, column);
                _hits.Add(new KeyValuePair<Geometry, DataPoint>(new RectangleGeometry(column), points[i]));
                DrawText(dc, points[i].YValue.ToString(CultureInfo.CurrentCulture), new Point(column.X + column.Width / 2, column.Y - 8));
                DrawText(dc, points[i].AxisXLabel, new Point(column.X + column.Width / 2, ActualHeight - 10));
            }
        }

        void DrawText(DrawingContext dc, string text, Point center)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            FormattedText formatted = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 11, Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            dc.DrawText(formatted, new Point(center.X - formatted.Width / 2, center.Y - formatted.Height / 2));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point p = e.GetPosition(this);
            DataPoint hit = _hits.Where(h => h.Key.FillContains(p)).Select(h => h.Value).FirstOrDefault();
            ToolTip = hit == null ? null : hit.ToolTipText;
        }
    }
}
