/*
 * Declares a progress bar that adds ellipse radii, an ellipse height, a top brush, and an outline
 * brush and thickness as dependency properties. These sit beside ProgressBar's own Value, Minimum
 * and Maximum. The static constructor registers them and redirects the default style key to this
 * type, so the control's look comes from a style keyed by CylindricalProgressBar.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace GallaNix.Controls
{
    /// <summary>
    /// 电量图标
    /// </summary>
    public class CylindricalProgressBar : ProgressBar
    {
        /// <summary>
        /// Assigned once in the static constructor before any instance exists. Each name passed to
        /// Register matches its wrapper property, and XAML binding relies on that match.
        /// </summary>
        public static readonly DependencyProperty EllipseRadiusXProperty;
        public static readonly DependencyProperty EllipseRadiusYProperty;
        public static readonly DependencyProperty EllipseHeightProperty;
        public static readonly DependencyProperty ForegroundTopBrushProperty;
        public static readonly DependencyProperty StrokeThicknessProperty;
        public static readonly DependencyProperty StrokeProperty;

        /// <summary>
        /// Defaults are EllipseRadiusX 12, EllipseRadiusY 6 and EllipseHeight 12. StrokeThickness
        /// starts at 0, and the two brushes start as null until a style or setter gives them a
        /// value.
        /// </summary>
        public double EllipseRadiusX
        {
            get => (double)GetValue(EllipseRadiusXProperty);
            set => SetValue(EllipseRadiusXProperty, value);
        }

        public double EllipseRadiusY
        {
            get => (double)GetValue(EllipseRadiusYProperty);
            set => SetValue(EllipseRadiusYProperty, value);
        }

        public double EllipseHeight
        {
            get => (double)GetValue(EllipseHeightProperty);
            set => SetValue(EllipseHeightProperty, value);
        }

        public Brush ForegroundTopBrush
        {
            get => (Brush)GetValue(ForegroundTopBrushProperty);
            set => SetValue(ForegroundTopBrushProperty, value);
        }

        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }

        public Brush Stroke
        {
            get => (Brush)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }

        static CylindricalProgressBar()
        {
            EllipseRadiusXProperty = DependencyProperty.Register("EllipseRadiusX", typeof(double), typeof(CylindricalProgressBar), new PropertyMetadata(12d));
            EllipseRadiusYProperty = DependencyProperty.Register("EllipseRadiusY", typeof(double), typeof(CylindricalProgressBar), new PropertyMetadata(6d));
            EllipseHeightProperty = DependencyProperty.Register("EllipseHeight", typeof(double), typeof(CylindricalProgressBar), new PropertyMetadata(12d));
            ForegroundTopBrushProperty = DependencyProperty.Register("ForegroundTopBrush", typeof(Brush), typeof(CylindricalProgressBar));
            StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(CylindricalProgressBar));
            StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(CylindricalProgressBar));
            // Without this override the control would pick up ProgressBar's default style, which
            // knows nothing of the properties registered above.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CylindricalProgressBar), new FrameworkPropertyMetadata(typeof(CylindricalProgressBar)));
        }
    }
}
