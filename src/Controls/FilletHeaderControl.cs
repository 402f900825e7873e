using System.Windows;
using System.Windows.Controls;

namespace GallaNix.Controls
{
    public class FilletHeaderControl : HeaderedContentControl
    {
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(FilletHeaderControl));

        public static readonly DependencyProperty HeaderPaddingProperty =
            DependencyProperty.Register(nameof(HeaderPadding), typeof(Thickness), typeof(FilletHeaderControl));

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(nameof(Orientation), typeof(Orientation), typeof(FilletHeaderControl));

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
        public Thickness HeaderPadding
        {
            get => (Thickness)GetValue(HeaderPaddingProperty);
            set => SetValue(HeaderPaddingProperty, value);
        }
        public Orientation Orientation
        {
            get => (Orientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }


        static FilletHeaderControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FilletHeaderControl), new FrameworkPropertyMetadata(typeof(FilletHeaderControl)));
        }

        public FilletHeaderControl()
        {
        }
    }
}
