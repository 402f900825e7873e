using System.Windows;
using System.Windows.Controls;

namespace GallaNix.Controls
{
    public class DockMenu : System.Windows.Controls.Primitives.ToggleButton
    {
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(DockMenu));

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(nameof(Orientation), typeof(HorizontalAlignment), typeof(DockMenu));

        public static readonly DependencyProperty ContentWidthProperty =
            DependencyProperty.Register(nameof(ContentWidth), typeof(double), typeof(DockMenu), new PropertyMetadata(120.0));

        public static readonly DependencyProperty ToggleButtonWidthProperty =
            DependencyProperty.Register(nameof(ToggleButtonWidth), typeof(double), typeof(DockMenu), new PropertyMetadata(50.0));

        public static readonly DependencyProperty ToggleButtonHeightProperty =
            DependencyProperty.Register(nameof(ToggleButtonHeight), typeof(double), typeof(DockMenu), new PropertyMetadata(40.0));

        public static readonly DependencyProperty MainMenuProperty =
            DependencyProperty.Register(nameof(MainMenu), typeof(object), typeof(DockMenu));

        public static readonly DependencyProperty AuxiliaryMenuProperty =
             DependencyProperty.Register(nameof(AuxiliaryMenu), typeof(object), typeof(DockMenu));

        public static readonly DependencyProperty AnimationFactorProperty =
            DependencyProperty.Register(nameof(AnimationFactor), typeof(double), typeof(DockMenu));



        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
        public HorizontalAlignment Orientation
        {
            get => (HorizontalAlignment)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }
        public double ContentWidth
        {
            get => (double)GetValue(ContentWidthProperty);
            set => SetValue(ContentWidthProperty, value);
        }
        public double ToggleButtonWidth
        {
            get => (double)GetValue(ToggleButtonWidthProperty);
            set => SetValue(ToggleButtonWidthProperty, value);
        }
        public double ToggleButtonHeight
        {
            get => (double)GetValue(ToggleButtonHeightProperty);
            set => SetValue(ToggleButtonHeightProperty, value);
        }
        public object MainMenu
        {
            get => GetValue(MainMenuProperty);
            set => SetValue(MainMenuProperty, value);
        }
        public object AuxiliaryMenu
        {
            get => GetValue(AuxiliaryMenuProperty);
            set => SetValue(AuxiliaryMenuProperty, value);
        }
        public double AnimationFactor
        {
            get => (double)GetValue(AnimationFactorProperty);
            set => SetValue(AnimationFactorProperty, value);
        }




        static DockMenu()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DockMenu), new FrameworkPropertyMetadata(typeof(DockMenu)));
        }

        public DockMenu()
        {
        }
    }
}
