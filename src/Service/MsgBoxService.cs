/*
 * Shows modal MessageBox dialogs from any thread by running each one through Dispatcher.Invoke on
 * the WPF application's dispatcher. Invoke is synchronous, so the calling thread waits until the
 * dialog has run. ShowAsk passes the user's answer back.
 */
using System;
using GallaNix.Controls;
using GallaNix.Extensions;
using System.Windows;
using MessageBox = GallaNix.Controls.MessageBox;

namespace GallaNix.Service
{
    public class MsgBoxService
    {
        /// <summary>说明：在非UI线程操作UI消息弹窗</summary> 无返回值方法
        private static void DispatcherInvoke(Action action)
        {
            // Depends on Application.Current existing. Called from the UI thread, the action runs
            // directly.
            Application.Current.Dispatcher.Invoke(action);
        }

        /// <summary> 在非UI线程操作UI消息弹窗 </summary>   带返回值方法
        private static T DispatcherInvoke<T>(Func<T> action)
        {
           return Application.Current.Dispatcher.Invoke(action);
        }

        /// <summary> 提示信息 </summary> 在非UI线程显示提示信息
        public static void ShowInfos(string msg)
        {
            DispatcherInvoke(() =>
              {
                  new MessageBox().ShowInfo(msg, "Tips", "好的");
              });
        }

        /// <summary> 错误信息 </summary> 在非UI线程显示错误信息
        public static void ShowError(string msg)
        {
            DispatcherInvoke(() =>
            {
                new MessageBox().ShowError(msg, "Error", "好的");
            });
        }

        /// <summary> 异常消息 </summary> 在非UI线程显示异常消息
        public static void ShowException(string msg)
        {
            DispatcherInvoke(() =>
            {
                new MessageBox().ShowException(msg, "Exception", "好的");
            });
        }

        /// <summary> 异常 </summary>  在非UI线程显示异常
        public static void ShowException(Exception ex)
        {
            // The exception is logged before the dialog is shown, so it is recorded even if
            // showing the dialog fails.
            LogExtension.LogFatal(ex);
            DispatcherInvoke(() =>
            {
                new MessageBox().ShowException(ex, "Exception", "好的");
            });
        }

        /// <summary> 消息询问 </summary>  在非UI线程显示询问消息
        public static bool ShowAsk(string msg)
        {
            // The generic Invoke returns the dialog's bool result to the caller.
            return DispatcherInvoke(() => new MessageBox().ShowAsk(msg, "Tips", "是", "否"));
        }
    }
}
