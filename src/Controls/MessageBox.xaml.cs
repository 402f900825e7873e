/*
 * Provides a modal dialog window that binds to itself. One of the Show methods sets the title,
 * message and button captions, then ShowDialog blocks until the window closes. The PropertyChanged
 * weaver adds change notification to the auto-properties, so values set before showing reach the
 * bindings. The yes and no commands record which button closed the window in a private flag, and
 * ShowAsk returns that flag once the dialog ends.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GallaNix.Commands;
using PropertyChanged;

namespace GallaNix.Controls
{
    [AddINotifyPropertyChangedInterface]
    public partial class MessageBox
    {
        /// <summary>
        /// Starts as false, so a dialog closed without the yes button reports no.
        /// </summary>
        private bool isClickYes;

        public MessageBox()
        {
            InitializeComponent();

            InitCommands();

            // The DataContext is set after the commands are created, so the bindings find them on
            // their first read.
            DataContext = this;
        }

        #region Properties

        public string? MessageBoxTitle { get; set; }

        public string? Message { get; set; }

        public string NoContent { get; set; } = "No";

        public string YesContent { get; set; } = "Yes";
        /// <summary>
        /// Collapsed by default. Of the Show methods, only ShowAsk sets it to Visible, so the no
        /// button appears only in ask dialogs.
        /// </summary>
        public Visibility IsShowNoButton { get; set; } = Visibility.Collapsed;

        #endregion

        #region Commands

        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand ClickNoCommand { get; private set; }
        public DelegateCommand ClickYesCommand { get; private set; }


        private void InitCommands()
        {
            CloseCommand = new DelegateCommand(Close);
            ClickNoCommand = new DelegateCommand(ClickNo);
            ClickYesCommand = new DelegateCommand(ClickYes);

        }

        #endregion

        #region Event Handlers

        private void Control_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove moves the window while the left mouse button is held. WPF requires that
            // button to be down when DragMove is called, which is the case inside this handler.
            DragMove();
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// 信息提示框
        /// </summary>
        /// <param name="info">文本内容</param>
        /// <param name="title">标题</param>
        /// <param name="yesContent">左按钮显示的文本内容</param>
        public void ShowInfo(string info, string title = "Tips", string yesContent = "好的")
        {
            YesContent = yesContent;
            Message = info;
            MessageBoxTitle = title;

            // ShowDialog blocks here until the window closes.
            ShowDialog();
        }
        /// <summary>
        /// 带警告提示框
        /// </summary>
        public void ShowWarn(string info, string title = "Warnning", string yesContent = "好的")
        {
            YesContent = yesContent;
            Message = info;
            MessageBoxTitle = title;
            ShowDialog();
        }
        /// <summary>
        /// 错误提示框
        /// </summary>
        public void ShowError(string info, string title = "Error", string yes = "好的")
        {
            YesContent = yes;
            Message = info;
            MessageBoxTitle = title;
            ShowDialog();

        }

        /// <summary>
        /// 异常提示框
        /// </summary>
        public void ShowException(string msg, string title = "Exception", string yes = "好的")
        {
            YesContent = yes;
            Message = msg;
            MessageBoxTitle = title;
            ShowDialog();

        }

        public void ShowException(Exception exception, string title = "Exception", string yes = "好的")
        {
            YesContent = yes;
            // Only the exception's Message is shown, not its type or stack trace.
            Message = exception.Message;
            MessageBoxTitle = title;
            ShowDialog();
        }

        /// <summary>
        /// 用户交互提示框
        /// </summary>
        /// <returns>按下确定 返回<see langword="true" /> 否则返回<see langword="false" /></returns>
        public bool ShowAsk(string info, string title = "Tips", string yes = "是", string no = "否")
        {
            YesContent = yes;
            NoContent = no;
            IsShowNoButton = Visibility.Visible;
            Message = info;
            MessageBoxTitle = title;
            ShowDialog();
            // This is read after ShowDialog returns, so it reflects the button that closed the
            // dialog. Closing through CloseCommand leaves it at false.
            return isClickYes;
        }

        private void ClickYes()
        {
            isClickYes = true;
            // The flag is set before Close so that it is already in place when ShowDialog returns
            // to ShowAsk.
            Close();
        }
 
        private void ClickNo()
        {
            isClickYes = false;
            Close();
        }

        #endregion
    }
}
