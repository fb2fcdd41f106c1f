/*
 * Event handlers for a window template's custom title bar and buttons; each handler finds its
 * Window through the element's TemplatedParent. A single press on the title border arms a 20 ms
 * one-shot timer that starts a drag, and a second click before it fires cancels the timer and
 * toggles maximize instead. Maximizing resizes the window to its screen's working area, and the
 * window's WindowState is not set to Maximized. The state is tracked in static fields, so every
 * window using these handlers shares one saved state and one restore rectangle.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows.Forms;
using Button = System.Windows.Controls.Button;
using Image = System.Windows.Controls.Image;

namespace HelpSystem
{
    /// <summary>
    /// CustomeWindow
    /// </summary>
    public partial class CustomeWindow : ResourceDictionary
    {
	    #region Field

        /// <summary>
        /// 真实的窗口状态
        /// </summary>
        private static WindowState RealWindowState = System.Windows.WindowState.Normal;

        /// <summary>
        /// 窗口恢复正常时的大小
        /// </summary>
        private static Rect RestoreSize;
        #endregion
        #region Customer Title

        /// <summary>
        ///自定义窗口标题栏的长按 禁用
        /// </summary>
        private void CustomeWindowBorder_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A first press records a pending drag rather than dragging at once, so a double-click
            // can still reach the maximize toggle before DragMove takes over the mouse.
            if (e.ClickCount == 1)
            {
                System.Windows.Controls.Border CustomeWindowBorder = (System.Windows.Controls.Border)sender;

                //创建定时器
                System.Timers.Timer dragTimer = new System.Timers.Timer(20);
                // One-shot: the timer fires once, 20 ms after the press, and does not repeat.
                dragTimer.AutoReset = false;
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so the work is
                // marshalled to the border's dispatcher before it touches any UI.
                dragTimer.Elapsed += (o, ex) =>
                {
                    CustomeWindowBorder.Dispatcher.Invoke(new Action(() =>
                    {
                        // The timer is read back from Tag, where it is stored right after Start,
                        // so this same instance is stopped and disposed here.
                        System.Timers.Timer obj_timer = CustomeWindowBorder.Tag as System.Timers.Timer;
                        obj_timer.Stop();
                        obj_timer.Dispose();
                        // The original press arguments are reused, and UIElement_Click only drags
                        // if the left button is still held at this moment.
                        UIElement_Click(CustomeWindowBorder, e);
                    }));
                };
                dragTimer.Start();

                // Tag holds the pending timer so that the second click of a double-click can find
                // it and cancel it.
                CustomeWindowBorder.Tag = dragTimer;
            }

            // On a double-click the pending drag timer is cancelled and the toggle runs; if no
            // timer was stored, nothing happens.
            if (e.ClickCount > 1)
            {
                System.Timers.Timer obj_timer = (sender as System.Windows.Controls.Border).Tag as System.Timers.Timer;
                if (obj_timer != null)
                {
                    obj_timer.Stop();
                    obj_timer.Dispose();
                    UIElement_Double(sender, e);
                }
            }
        }

        /// <summary>
        /// 按着不放,拖出小窗体
        /// </summary>
        private void UIElement_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Window win = (Window)((FrameworkElement)sender).TemplatedParent;

            // DragMove throws unless the left button is down, so a press released within the 20 ms
            // does nothing.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                win.DragMove();
            }
        }
        /// <summary>
        /// 双击全屏显示,再双击恢复
        /// </summary>
        private void UIElement_Double(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Window win = (Window)((FrameworkElement)sender).TemplatedParent;
            // The toggle button is looked up by its template name so that its icon switches just
            // as it does when the button is clicked directly.
            Button restorebtn = win.Template.FindName("RestoreorMaxWinButton", win) as Button;
            ChangeWindowState(win, restorebtn);
        }

        /// <summary>
        /// 最小化窗体
        /// </summary>
        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            Window win = (Window)((FrameworkElement)sender).TemplatedParent;
            win.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// 关闭窗体
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Window win = (Window)((FrameworkElement)sender).TemplatedParent;
            win.Close();
        }
        /// <summary>
        /// 全屏显示或恢复正常
        /// </summary>
        private void RestoreorMaxButton_Click(object sender, RoutedEventArgs e)
        {
            Window win = (Window)((FrameworkElement)sender).TemplatedParent;
            Button restorebtn = sender as Button;
            ChangeWindowState(win, restorebtn);
        }

        /// <summary>
        /// 改变窗体显示状态
        /// </summary>
        private void ChangeWindowState(Window win, Button btn)
        {
            // Only the static RealWindowState decides the direction: Maximized restores and Normal
            // maximizes.
            if (RealWindowState == WindowState.Maximized)//维护原来的大小
            {
                Screen srn = Screen.FromHandle(new WindowInteropHelper(win).Handle);
                RealWindowState = WindowState.Normal;
                win.Left = RestoreSize.X + srn.WorkingArea.Left;
                // Height and width are clamped so the restored window fits the working area. With
                // a working height of 1040, Y of 300 and saved height 900, the height becomes 1040
                // - 300 = 740.
                win.Height = srn.WorkingArea.Height - RestoreSize.Y < RestoreSize.Height ? srn.WorkingArea.Height - RestoreSize.Y : RestoreSize.Height;
                win.Width = srn.WorkingArea.Width - RestoreSize.X < RestoreSize.Width ? srn.WorkingArea.Width - RestoreSize.X : RestoreSize.Width;
                win.Top = RestoreSize.Y;
                // A new image replaces the button content on each toggle; here it is the one named
                // icon_max_nor.
                Image image = new Image();
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.UriSource = new Uri("/EvdeRaRes;component/Resources/icon_max_nor.png", UriKind.Relative);
                bitmapImage.EndInit();
                image.Source = bitmapImage;
                btn.Content = image;
            }
            else if (RealWindowState == WindowState.Normal)
            {
                RealWindowState = WindowState.Maximized;
                Screen srn = Screen.FromHandle(new WindowInteropHelper(win).Handle);
                // Restore returns to the bounds the user last moved or sized the window to; it
                // adds the working area's left edge back to X.
                RestoreSize = new Rect(win.Left - srn.WorkingArea.Left, win.Top, win.Width, win.Height);
                // 窗体缩放倍数计算
                double scaleX = Screen.PrimaryScreen.Bounds.Width / SystemParameters.PrimaryScreenWidth;
                double scaleY = Screen.PrimaryScreen.Bounds.Height / SystemParameters.PrimaryScreenHeight;
                // The working area is in physical pixels, while window sizes are in
                // device-independent units, so each value is divided by the primary screen's
                // pixel-to-unit ratio. At 125% scaling, 1920 / 1536 = 1.25, and a 1920x1040
                // working area gives a 1536x832 window.
                win.Height = srn.WorkingArea.Height / scaleY;
                win.Width = srn.WorkingArea.Width / scaleX;
                win.Left = srn.WorkingArea.Left / scaleX;
                win.Top = srn.WorkingArea.Top / scaleY;
                Image image = new Image();
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.UriSource = new Uri("/EvdeRaRes;component/Resources/icon_restore_nor.png", UriKind.Relative);
                bitmapImage.EndInit();
                image.Source = bitmapImage;
                btn.Content = image;
            }
        }

        /// <summary>
        /// 立即获取窗体正常状态的大小
        /// </summary>
        private void MainBorder_Initialized(object sender, EventArgs e)
        {
            // Seeds RestoreSize with the window's initial bounds, read as soon as the border is
            // initialized.
            Window win = (Window)((FrameworkElement)sender).TemplatedParent;
            RestoreSize.Height = win.Height;
            RestoreSize.Width = win.Width;
            RestoreSize.X = win.Left;
            RestoreSize.Y = win.Top;
        }
        #endregion
    }
}
