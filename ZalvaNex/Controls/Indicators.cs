using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZalvaNex.Controls
{
    ///<summary>忙碌指示器：IsIndicating 为 true 时显示并滚动</summary>
    public class ProgressIndicator : ProgressBar
    {
        public static readonly DependencyProperty IsIndicatingProperty = DependencyProperty.Register("IsIndicating", typeof(bool), typeof(ProgressIndicator),
            new PropertyMetadata(false, (d, e) => ((ProgressIndicator)d).ShowState((bool)e.NewValue)));

        public ProgressIndicator()
        {
            this.Width = 160;
            this.Height = 12;
            this.HorizontalAlignment = HorizontalAlignment.Center;
            this.VerticalAlignment = VerticalAlignment.Center;
            this.ShowState(false);
        }

        public bool IsIndicating
        {
            get { return (bool)GetValue(IsIndicatingProperty); }
            set { SetValue(IsIndicatingProperty, value); }
        }

        void ShowState(bool indicating)
        {
            this.IsIndeterminate = indicating;
            this.Visibility = indicating ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    public enum ArrowDirection
    {
        Left,
        Right,
        Up,
        Down
    }

    ///<summary>箭头图形，以 Foreground 填充</summary>
    public class ShapeArrow : Control
    {
        public static readonly DependencyProperty DirectionProperty = DependencyProperty.Register("Direction", typeof(ArrowDirection), typeof(ShapeArrow),
            new FrameworkPropertyMetadata(ArrowDirection.Right, FrameworkPropertyMetadataOptions.AffectsRender));

        static ShapeArrow()
        {
            ForegroundProperty.OverrideMetadata(typeof(ShapeArrow), new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));
        }

        public ShapeArrow()
        {
            this.MinWidth = 12;
            this.MinHeight = 12;
        }

        public ArrowDirection Direction
        {
            get { return (ArrowDirection)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }

        protected override void OnRender(DrawingContext dc)
        {
            double w = ActualWidth, h = ActualHeight;
            Point[] p;
            switch (Direction)
            {
                case ArrowDirection.Left: p = new[] { new Point(w, 0), new Point(0, h / 2), new Point(w, h) }; break;
                case ArrowDirection.Up: p = new[] { new Point(0, h), new Point(w / 2, 0), new Point(w, h) }; break;
                case ArrowDirection.Down: p = new[] { new Point(0, 0), new Point(w / 2, h), new Point(w, 0) }; break;
                default: p = new[] { new Point(0, 0), new Point(w, h / 2), new Point(0, h) }; break;
            }
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext ctx = geometry.Open())
            {
                ctx.BeginFigure(p[0], true, true);
                ctx.PolyLineTo(new[] { p[1], p[2] }, true, false);
            }
            dc.DrawGeometry(Foreground, null, geometry);
        }
    }

    ///<summary>刷新图形：带箭头的圆弧，以 Foreground 描绘</summary>
    public class ShapeRefresh : Control
    {
        static ShapeRefresh()
        {
            ForegroundProperty.OverrideMetadata(typeof(ShapeRefresh), new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));
        }

        public ShapeRefresh()
        {
            this.MinWidth = 16;
            this.MinHeight = 16;
        }

        protected override void OnRender(DrawingContext dc)
        {
            double r = Math.Min(ActualWidth, ActualHeight) / 2 - 2;
            Point c = new Point(ActualWidth / 2, ActualHeight / 2);
            Point start = new Point(c.X + r, c.Y), end = new Point(c.X, c.Y - r);
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext ctx = geometry.Open())
            {
                ctx.BeginFigure(start, false, false);
                ctx.ArcTo(end, new Size(r, r), 0, true, SweepDirection.Clockwise, true, false);
                ctx.BeginFigure(new Point(end.X + r / 2, end.Y - r / 3), true, true);
                ctx.PolyLineTo(new[] { end, new Point(end.X + r / 2, end.Y + r / 3) }, true, false);
            }
            dc.DrawGeometry(Foreground, new Pen(Foreground, 2), geometry);
        }
    }
}
