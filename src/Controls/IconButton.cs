/*
 * Defines a button whose appearance comes from a default style keyed to its own type. It adds
 * dependency properties for corner radius, an icon and its brush, margins around the icon and
 * around the content, and the direction in which icon and content are laid out. The properties
 * carry no metadata or change callbacks, so they only hold values for the style's template to bind
 * to. Defaults are those of each type: zero radius, null icon and brush, zero margins and
 * horizontal orientation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace GallaNix.Controls
{
    public class IconButton : ButtonBase
    {
        #region Static Constructor

        static IconButton()
        {
            // The static readonly fields below are assigned here rather than where they are
            // declared. Each property is therefore registered before any instance can read it.
            CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(IconButton));
            IconProperty = DependencyProperty.Register("Icon", typeof(object), typeof(IconButton));
            IconForegroundProperty = DependencyProperty.Register("IconForeground", typeof(Brush), typeof(IconButton));
            IconMarginProperty = DependencyProperty.Register("IconMargin", typeof(Thickness), typeof(IconButton));
            ContentMarginProperty = DependencyProperty.Register("ContentMargin", typeof(Thickness), typeof(IconButton));
            OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(IconButton));

            // Overriding the style key makes WPF look up a style that targets IconButton instead
            // of the one for ButtonBase.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IconButton), new FrameworkPropertyMetadata(typeof(IconButton)));
        }

        #endregion

        #region Fields

        public static readonly DependencyProperty CornerRadiusProperty;
        public static readonly DependencyProperty IconProperty;
        public static readonly DependencyProperty IconForegroundProperty;
        public static readonly DependencyProperty IconMarginProperty;
        public static readonly DependencyProperty ContentMarginProperty;
        public static readonly DependencyProperty OrientationProperty;

        #endregion

        #region Properties

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        /// <summary>
        /// 图标内容
        /// 可直接设置为UIElement
        /// </summary>
        public object Icon
        {
            // Because the type is object, this can hold text, a geometry or a UIElement. A
            // UIElement can appear in only one place in the visual tree at a time.
            get => GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        /// 图标颜色
        /// </summary>
        public Brush IconForeground
        {
            get => (Brush)GetValue(IconForegroundProperty);
            set => SetValue(IconForegroundProperty, value);
        }

        /// <summary>
        /// 图标边距
        /// </summary>
        public Thickness IconMargin
        {
            get => (Thickness)GetValue(IconMarginProperty);
            set => SetValue(IconMarginProperty, value);
        }

        /// <summary>
        /// 按钮内容边距
        /// </summary>
        public Thickness ContentMargin
        {
            get => (Thickness)GetValue(ContentMarginProperty);
            set => SetValue(ContentMarginProperty, value);
        }

        /// <summary>
        /// 图标和按钮内容的摆放方向
        /// </summary>
        public Orientation Orientation
        {
            // Defaults to Horizontal, the first value of Orientation, when no style or local value
            // sets it.
            get => (Orientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        } 

        #endregion
    }
}
