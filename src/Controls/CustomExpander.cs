/*
 * Declares a toggle button that carries its header, icon, sizing and animation values as
 * dependency properties, so a style or template can bind to them; the class itself adds no
 * behaviour. The static constructor registers every property and points the default style key at
 * this type. WPF therefore looks for a style keyed by CustomExpander instead of the ToggleButton
 * one.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace GallaNix.Controls
{
    /// <summary>
    /// 对于按钮形的可折叠控件
    /// </summary>
    public class CustomExpander : ToggleButton
    {
        /// <summary>
        /// These fields are assigned in the static constructor, which runs before any instance is
        /// built, so the wrappers below always have a registered property to use.
        /// </summary>
        public static readonly DependencyProperty IconProperty;
        public static readonly DependencyProperty IconBrushProperty;
        public static readonly DependencyProperty HeaderProperty;
        public static readonly DependencyProperty HeadeForegroundProperty;
        public static readonly DependencyProperty HeaderBackgroundProperty;
        public static readonly DependencyProperty HeaderHeightProperty;
        public static readonly DependencyProperty AnimationFactorProperty;

        /// <summary>
        /// The wrappers only forward to GetValue and SetValue. Bindings, styles and animations set
        /// the value without calling them, so any logic added inside a wrapper would be skipped.
        /// </summary>
        public object Icon
        {
            get => GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public Brush IconBrush
        {
            get => (Brush)GetValue(IconBrushProperty);
            set => SetValue(IconBrushProperty, value);
        }

        public string Header
        {
            get => (string)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public Brush HeadeForeground
        {
            get => (Brush)GetValue(HeadeForegroundProperty);
            set => SetValue(HeadeForegroundProperty, value);
        }

        public Brush HeaderBackground
        {
            get => (Brush)GetValue(HeaderBackgroundProperty);
            set => SetValue(HeaderBackgroundProperty, value);
        }

        public double HeaderHeight
        {
            get => (double)GetValue(HeaderHeightProperty);
            set => SetValue(HeaderHeightProperty, value);
        }

        public double AnimationFactor
        {
            get => (double)GetValue(AnimationFactorProperty);
            set => SetValue(AnimationFactorProperty, value);
        }

        static CustomExpander()
        {
            IconProperty = DependencyProperty.Register("Icon", typeof(object), typeof(CustomExpander));
            IconBrushProperty = DependencyProperty.Register("IconBrush", typeof(Brush), typeof(CustomExpander));
            HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(CustomExpander));
            HeadeForegroundProperty = DependencyProperty.Register("HeadeForeground", typeof(Brush), typeof(CustomExpander));
            HeaderBackgroundProperty = DependencyProperty.Register("HeaderBackground", typeof(Brush), typeof(CustomExpander));
            // Only HeaderHeight gets a default, 40. Icon, the brushes and Header start as null,
            // and AnimationFactor starts at 0.
            HeaderHeightProperty = DependencyProperty.Register("HeaderHeight", typeof(double), typeof(CustomExpander), new PropertyMetadata(40d));
            AnimationFactorProperty = DependencyProperty.Register("AnimationFactor", typeof(double), typeof(CustomExpander));
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomExpander), new FrameworkPropertyMetadata(typeof(CustomExpander)));
        }
    }
}
