using System.Windows;
using System.Windows.Controls.Primitives;

namespace GallaNix.Controls
{
    public class FilletButton : ButtonBase
    {
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(FilletButton));


        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        static FilletButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FilletButton), new FrameworkPropertyMetadata(typeof(FilletButton)));
        }

        public FilletButton()
        {
        }
    }
}
