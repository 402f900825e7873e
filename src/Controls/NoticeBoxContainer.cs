/*
 * Hosts notices in a transparent, borderless, topmost window that spans the full height of the
 * work area at its right edge. Notices stack in a bottom-aligned panel with the newest on top.
 * Adding a notice beyond the capacity first removes the oldest one. Removing a notice slides it
 * sideways before detaching it, and the window closes once no notices remain.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace GallaNix.Controls
{
    public class NoticeBoxContainer : Window
    {
        private readonly StackPanel containerPanel;

        private const int BoxWidth = 320;

        private const int BoxHeight = 120;

        public int Count => containerPanel?.Children.Count ?? 0;

        private readonly int maxCount;

        public NoticeBoxContainer()
        {
            Width = BoxWidth;
            Height = SystemParameters.WorkArea.Height;
            Left = SystemParameters.WorkArea.Right - Width;// 窗口左上角位置X：工作区可用宽度 - 窗口宽度
            Top = 0;            // 窗口左上角位置Y：0

            ShowInTaskbar = false;         // 不显示在任务栏
            if (!double.IsNaN(Height))
            {
                // Capacity is one less than the number of 120-pixel rows that fit. A work area
                // 1040 pixels high gives 8 - 1 = 7.
                maxCount = (int)(Height / BoxHeight) - 1;
            }

            AllowsTransparency = true;     // 支持透明
            Background = null;             // 透明
            WindowStyle = WindowStyle.None;        // 无边框
            Topmost = true;                // 置顶

            containerPanel = new StackPanel { VerticalAlignment = VerticalAlignment.Bottom };
            Content = containerPanel;
        }

        public void AddBox(Control box)
        {
            // Index Count - 1 holds the oldest notice, because new ones are inserted at index 0. A
            // removed box still counts until its animation completes.
            if (maxCount != 0 && Count > maxCount)
            {
                RemoveBox(Count - 1);
            }
            box.Height = BoxHeight;
            // Inserting at index 0 in a vertical panel puts the newest notice at the top of the
            // stack.
            containerPanel.Children.Insert(0, box);
        }

        public void RemoveBox(Control box)
        {
            TranslateTransform transform = new TranslateTransform();
            box.RenderTransform = transform;
            // Slides the box 500 pixels to the right over half a second, beyond the 320-pixel
            // window width, before it is taken out.
            DoubleAnimation animation = new DoubleAnimation(0, 500, new Duration(System.TimeSpan.FromMilliseconds(500)))
            {
                EasingFunction = new PowerEase { EasingMode = EasingMode.EaseInOut }
            };
            animation.Completed += (s, e) =>
            {
                containerPanel.Children.Remove(box);

                // Closing the window once it is empty raises Closed, which NoticeBox uses to drop
                // its reference.
                if (Count == 0)
                {
                    Close();
                }
            };
            transform.BeginAnimation(TranslateTransform.XProperty, animation);
        }

        public bool RemoveBox(int index)
        {
            // An out-of-range index returns false without removing anything. So does a child that
            // is not a Control.
            if (index < 0 || index >= Count)
                return false;

            Control box = containerPanel.Children[index] as Control;
            if (box == null)
                return false;

            RemoveBox(box);

            return true;
        }

        public void RemoveAll()
        {
            // Clears the panel at once, with no animation and without closing the window.
            containerPanel.Children.Clear();
        }
    }
}
