/*
 * Shows non-modal notices through NoticeBox.ShowAsync with an info type, a title, a message and a
 * display time that defaults to 3.0. Errors and exceptions are logged before the notice appears.
 */
using System;
using GallaNix.Controls;
using GallaNix.Extensions;

namespace GallaNix.Service
{
    /// <summary>
    ///  右下角提示窗口服务
    /// </summary>
    public class NoticeBoxService
    {
        /// <summary> 在非UI线程显示提示信息 </summary>
        public static void ShowInfos(string title, string msg, double time = 3.0)
        {
            // The call is not awaited, so the method returns without waiting for the notice.
            NoticeBox.ShowAsync(InfoType.Info, title, msg, time);
        }

        /// <summary> 在非UI线程显示提示信息 </summary>
        public static void ShowInfos(string msg, double time = 3.0)
        {
            NoticeBox.ShowAsync(InfoType.Info, "Tips", msg, time);
        }

        /// <summary> 在非UI线程显示警告信息通知 </summary>
        public static void ShowWarning(string msg, double time = 3.0)
        {
            NoticeBox.ShowAsync(InfoType.Warning, "Warning", msg, time);
        }

        /// <summary> 在非UI线程显示错误信息通知 </summary>
        public static void ShowError(string msg, double time = 3.0)
        {
            LogExtension.LogError(msg);
            // The message is logged first, then shown under the fixed title "Error".
            NoticeBox.ShowAsync(InfoType.Error, "Error", msg, time);
        }

        /// <summary> 在非UI线程显示异常信息通知 </summary>
        public static void ShowException(Exception ex, double time = 3.0)
        {
            LogExtension.LogFatal(ex);
            // Only ex.Message is displayed. The full exception goes to LogFatal.
            NoticeBox.ShowAsync(InfoType.Error, "Exception", ex.Message, time);
        }
    }
}
