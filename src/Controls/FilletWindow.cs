using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GallaNix.Controls
{
    /// <summary>
    /// 圆角无边框的窗口
    /// </summary>
    [TemplatePart(Name = PART_LayoutRoot, Type = typeof(Border))]
    [TemplatePart(Name = PART_TitleBar, Type = typeof(Border))]
    [TemplatePart(Name = PART_MinimizeButton, Type = typeof(FilletButton))]
    [TemplatePart(Name = PART_MaximizeButton, Type = typeof(FilletButton))]
    [TemplatePart(Name = PART_CloseButton, Type = typeof(FilletButton))]
    public class FilletWindow : Window, INotifyPropertyChanged
    {
        private const string PART_LayoutRoot = "PART_LayoutRoot";
        private const string PART_TitleBar = "PART_TitleBar";
        private const string PART_MinimizeButton = "PART_MinimizeButton";
        private const string PART_MaximizeButton = "PART_MaximizeButton";
        private const string PART_CloseButton = "PART_CloseButton";


        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(FilletWindow));

        public static readonly DependencyProperty TitleBarHeightProperty =
            DependencyProperty.Register(nameof(TitleBarHeight), typeof(double), typeof(FilletWindow));

        public static readonly DependencyProperty TitleBarBackgroundProperty =
            DependencyProperty.Register(nameof(TitleBarBackground), typeof(Brush), typeof(FilletWindow));

        public static readonly DependencyProperty TitleBarBorderBrushProperty =
            DependencyProperty.Register(nameof(TitleBarBorderBrush), typeof(Brush), typeof(FilletWindow));

        public static readonly DependencyProperty TitleBarBorderThicknessProperty =
            DependencyProperty.Register(nameof(TitleBarBorderThickness), typeof(Thickness), typeof(FilletWindow));



        public static readonly DependencyProperty MenuBarProperty =
            DependencyProperty.Register(nameof(MenuBar), typeof(object), typeof(FilletWindow));

        public static readonly DependencyProperty MenuBarBackgroundProperty =
            DependencyProperty.Register(nameof(MenuBarBackground), typeof(Brush), typeof(FilletWindow));

        public static readonly DependencyProperty MenuBarBorderBrushProperty =
             DependencyProperty.Register(nameof(MenuBarBorderBrush), typeof(Brush), typeof(FilletWindow));

        public static readonly DependencyProperty MenuBarBorderThicknessProperty =
            DependencyProperty.Register(nameof(MenuBarBorderThickness), typeof(Thickness), typeof(FilletWindow));



        public static readonly DependencyProperty StatusBarProperty =
            DependencyProperty.Register(nameof(StatusBar), typeof(object), typeof(FilletWindow));

        public static readonly DependencyProperty StatusBarBackgroundProperty =
            DependencyProperty.Register(nameof(StatusBarBackground), typeof(Brush), typeof(FilletWindow));

        public static readonly DependencyProperty StatusBarBorderBrushProperty =
            DependencyProperty.Register(nameof(StatusBarBorderBrush), typeof(Brush), typeof(FilletWindow));

        public static readonly DependencyProperty StatusBarBorderThicknessProperty =
            DependencyProperty.Register(nameof(StatusBarBorderThickness), typeof(Thickness), typeof(FilletWindow));


        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }


        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set { if (CornerRadius == value) return; this.SetValue(CornerRadiusProperty, value); OnPropertyChanged(new PropertyChangedEventArgs(nameof(CornerRadius))); }
        }
        public double TitleBarHeight
        {
            get => (double)GetValue(TitleBarHeightProperty);
            set { if (TitleBarHeight == value) return; this.SetValue(TitleBarHeightProperty, value); OnPropertyChanged(new PropertyChangedEventArgs(nameof(TitleBarHeight))); }
        }
        public Brush TitleBarBackground
        {
            get => (Brush)GetValue(TitleBarBackgroundProperty);
            set { if (Equals(TitleBarBackground, value)) return; this.SetValue(TitleBarBackgroundProperty, value); OnPropertyChanged(new PropertyChangedEventArgs(nameof(TitleBarBackground))); }
        }
        public Brush TitleBarBorderBrush
        {
            get => (Brush)GetValue(TitleBarBorderBrushProperty);
            set { if (Equals(TitleBarBorderBrush, value)) return; this.SetValue(TitleBarBorderBrushProperty, value); OnPropertyChanged(new PropertyChangedEventArgs(nameof(TitleBarBorderBrush))); }
        }
        public Thickness TitleBarBorderThickness
        {
            get => (Thickness)GetValue(TitleBarBorderThicknessProperty);
            set { if (TitleBarBorderThickness == value) return; this.SetValue(TitleBarBorderThicknessProperty, value); OnPropertyChanged(new PropertyChangedEventArgs(nameof(TitleBarBorderThickness))); }
        }




        public object MenuBar
        {
            get => GetValue(MenuBarProperty);
            set { if (Equals(MenuBar,value)) return; this.SetValue(MenuBarProperty, value); OnPropertyChanged(new PropertyChangedEventArgs(nameof(MenuBar))); }
        }
        public Brush MenuBarBackground
        {
            get => (Brush)GetValue(MenuBarBackgroundProperty);
            set { if (Equals(MenuBarBackground, value)) return; this.SetValue(MenuBarBackgroundProperty, value); OnPropertyChanged(new PropertyChangedEventArgs(nameof(MenuBarBackground))); }
        }
        public Brush MenuBarBorderBrush
        {
            get => (Brush)GetValue(MenuBarBorderBrushProperty);
            set { if (Equals(MenuBarBorderBrush, value)) return; this.SetValue(MenuBarBorderBrushProperty, value); OnPropertyChanged(new PropertyChangedEventArgs(nameof(MenuBarBorderBrush))); }
        }
        public Thickness MenuBarBorderThickness
        {
            get => (Thickness)GetValue(MenuBarBorderThicknessProperty);
            set { if (MenuBarBorderThickness == value) return; this.SetValue(MenuBarBorderThicknessProperty, value); OnPropertyChanged(new PropertyChangedEventArgs(nameof(MenuBarBorderThickness))); }
        }


        public object StatusBar
        {
            get => GetValue(StatusBarProperty);
            set { if (Equals(StatusBar, value)) return; this.SetValue(StatusBarProperty, value); OnPropertyChanged(new PropertyChangedEventArgs(nameof(StatusBar))); }
        }
        public Brush StatusBarBackground
        {
            get => (Brush)GetValue(StatusBarBackgroundProperty);
            set { if (Equals(StatusBarBackground, value)) return; this.SetValue(StatusBarBackgroundProperty, value); OnPropertyChanged(new PropertyChangedEventArgs(nameof(StatusBarBackground))); }
        }
        public Brush StatusBarBorderBrush
        {
            get => (Brush)GetValue(StatusBarBorderBrushProperty);
            set { if (Equals(StatusBarBorderBrush, value)) return; this.SetValue(StatusBarBorderBrushProperty, value); OnPropertyChanged(new PropertyChangedEventArgs(nameof(StatusBarBorderBrush))); }
        }
        public Thickness StatusBarBorderThickness
        {
            get => (Thickness)GetValue(StatusBarBorderThicknessProperty);
            set { if (StatusBarBorderThickness == value) return; this.SetValue(StatusBarBorderThicknessProperty, value); OnPropertyChanged(new PropertyChangedEventArgs(nameof(StatusBarBorderThickness))); }
        }


        //是否可以拖动移动窗口
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _IsContentCanDragMove = true;

        public bool IsContentCanDragMove
        {
            get => _IsContentCanDragMove;
            set { if (_IsContentCanDragMove == value) return; _IsContentCanDragMove = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsContentCanDragMove))); }
        }


        static FilletWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FilletWindow), new FrameworkPropertyMetadata(typeof(FilletWindow)));
        }

        public FilletWindow()
        {
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.InitFields();//初始化字段
            this.InitProperties();//初始化属性
            this.InitCommands();//初始化命令
            this.InitEvents();//初始化事件
            this.DataContext = this;
        }

        /// <summary>
        /// 初始化字段,您可以在派生类里面，重写此方法，以达到自定义表格的目的
        /// </summary>
        protected virtual void InitFields()
        {
        }
        /// <summary>
        /// 初始化属性，您可以在派生类里面，重写此方法，以达到自定义表格的目的
        /// </summary>
        protected virtual void InitProperties()
        {
        }
        /// <summary>
        /// 初始化命令，您可以在派生类里面，重写此方法，以达到自定义表格的目的
        /// </summary>
        protected virtual void InitCommands()
        {
        }
        /// <summary>
        /// 初始化事件，您可以在派生类里面，重写此方法，以达到自定义表格的目的
        /// </summary>
        protected virtual void InitEvents()
        {
        }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (IsContentCanDragMove && GetTemplateChild(PART_LayoutRoot) is Border border)
            {
                border.MouseLeftButtonDown += Root_MouseLeftButtonDown;
            }

            if (GetTemplateChild(PART_MinimizeButton) is FilletButton minimizeButton)
            {
                minimizeButton.Click += MinimizeButton_Click;
            }
            if (GetTemplateChild(PART_MaximizeButton) is FilletButton maximizeButton)
            {
                maximizeButton.Click += MaximizeButton_Click;
            }
            if (GetTemplateChild(PART_CloseButton) is FilletButton closeButton)
            {
                closeButton.Click += CloseButton_Click;
            }
        }
        private void Root_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            switch (this.WindowState)
            {
                case WindowState.Normal:
                    this.WindowState = WindowState.Maximized;
                   
                    break;
                case WindowState.Maximized:
                    this.WindowState = WindowState.Normal;
                    
                    break;
                default:
                    break;
            }
        }
        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
    }
}
