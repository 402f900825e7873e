/*
 * Implements a toast notice. The static ShowAsync method runs on the application's dispatcher,
 * creates one shared NoticeBoxContainer window when none exists, and adds a new notice to it. Each
 * notice starts a background loop that closes it once the mouse has stayed off it for the given
 * number of seconds. Closing goes back through the dispatcher to the container, which animates the
 * notice away. The container reference is cleared when its window closes, so the next call builds
 * a new one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GallaNix.Commands;
using PropertyChanged;

namespace GallaNix.Controls
{
    [AddINotifyPropertyChangedInterface]
    public partial class NoticeBox
    {
        #region Fields

        /// <summary>
        /// Shared by every notice. It is set in ShowAsync and reset to null by the container's
        /// Closed handler.
        /// </summary>
        private static NoticeBoxContainer boxContainer;

        #endregion

        #region Constructors

        /// <summary>
        /// 无参构造，用于预览
        /// </summary>
        public NoticeBox()
        {
            InitializeComponent();

            InitFields();
            InitCommands();
            DataContext = this;
        }

        /// <param name="type">提示框类型</param>
        /// <param name="title">标题</param>
        /// <param name="msg">内容</param>
        /// <param name="duration">显示时间</param>
        public NoticeBox(InfoType type, string title, string msg, double duration = 3) : this()
        {
            // These are set after the parameterless constructor has set the DataContext; the
            // weaver's change notification lets the bindings pick the values up.
            InfoType = type;
            Title = title;
            Message = msg;

            #region 关闭提醒
            // 不断检测鼠标位置，不在提示框上超过duration秒后关闭
            Task.Run(() =>
            {
                DateTime last = DateTime.Now;
                while (true)
                {
                    // Hovering restarts the countdown, so a notice stays as long as the pointer
                    // rests on it.
                    if (IsMouseOver)
                    {
                        last = DateTime.Now;
                    }
                    //超过duration则关闭
                    if (DateTime.Now - last > TimeSpan.FromSeconds(duration))
                    {
                        // CloseAsync queues the removal on the UI thread, and the loop then ends.
                        CloseAsync();
                        break;
                    }
                    Thread.Sleep(50);
                }
            });

            #endregion
        }

        #endregion

        #region Properties

        public string Message { get; set; }
        public string Title { get; set; }

        public InfoType InfoType { get; set; }

        /// <summary>
        /// 关闭框体
        /// </summary>
        public DelegateCommand CloseCommand { get; set; }

        #endregion

        #region Command Methods
        private static void InitFields()
        {
        }

        /// <summary>
        /// 异步关闭提示框：先UI关闭再删除该UserControl
        /// </summary>
        private async void CloseAsync()
        {
            await Dispatcher.BeginInvoke(new Action(() =>
            {
                // The container is read when the queued action runs, and the null check skips
                // removal if no container exists at that moment.
                boxContainer?.RemoveBox(this);
            }));
        }

        private void InitCommands()
        {
            CloseCommand = new DelegateCommand(CloseAsync);
        }

        #endregion

        #region Assist Methods
        /// <summary>
        /// 在窗口上右下角弹出提醒,支持并排弹出
        /// <para>例如：NoticeBox.ShowAsync(InfoType.Success, "Success", "Success message!");</para>
        /// </summary>
        /// <param name="type">提示类型:Success/Info/Warn/Error</param>
        /// <param name="title">标题</param>
        /// <param name="msg">内容</param>
        /// <param name="duration">展示时长，不算消失动画时间</param>
        public static async void ShowAsync(InfoType type, string title, string msg, double duration = 3)
        {
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                #region 创建提示容器
                if (boxContainer == null)
                {
                    boxContainer = new NoticeBoxContainer();
                    // Clearing the field when the window closes makes the next ShowAsync create a
                    // fresh container.
                    boxContainer.Closed += (sender, e) => boxContainer = null;
                }
                #endregion

                // Called for each notice, so a newly created container is visible before its first
                // notice is added.
                boxContainer.Show();

                // The notice is built on the UI thread because it is a control. Its constructor
                // starts the close countdown.
                NoticeBox box = new NoticeBox(type, title, msg, duration);
                boxContainer.AddBox(box);
            }));
        }
        #endregion
    }
}
