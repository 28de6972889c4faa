/*
 * Result window for a device reported as RootMayBeAvailable. It sends that statistic when created
 * and the matching close event when closed, each on a background thread. setData fills the device
 * labels by the same rule as the other result windows, and the chat controls send an open-chat
 * event before opening the shared chat window. The notify label and the notify button both open
 * NotifyMeWindow as a modal dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;

namespace quanoTix
{
    /// <summary>
    /// Логика взаимодействия для RootMayBeAvailableWindow.xaml
    /// </summary>
    public partial class RootMayBeAvailableWindow : Window
    {
        public RootMayBeAvailableWindow()
        {
            InitializeComponent();
            System.Threading.Thread t = new System.Threading.Thread(() => App.SendStatistic("RootMayBeAvailable"));
            t.Start();
        }
        public void setData(String androidVersion, String build, String model, String manufacturer)
        {
            lblDeviceModel.Content = manufacturer + "-" + model;
            lblDrivers.Content = Properties.Resources.Installed;
            // The short layout is used only when the version has more than one character and build
            // is null or shorter than two; "11" with a null build hides the build row, while "9"
            // with any build shows both labels.
            if (androidVersion != null && androidVersion.Length > 1 && (build == null || build.Length <= 1))
            {

                lblAndroidVersion.Content = androidVersion;
                lblBuildNumber.Visibility = System.Windows.Visibility.Hidden;
                lblBuildNumberTitle.Visibility = System.Windows.Visibility.Hidden;
                lblDrivers.Margin = lblBuildNumber.Margin;
                lblDriversTitle.Margin = lblBuildNumberTitle.Margin;


            }
            else
            {
                lblAndroidVersion.Content = androidVersion;
                lblBuildNumber.Content = build;
            }
        }
        private void Image_MouseUp(object sender, MouseButtonEventArgs e)
        {
             Thread t = new Thread(App.sendEventOpenChat);
            t.Start();
            App.ShowChatWindow();

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            System.Threading.Thread t = new System.Threading.Thread(() => App.sendEventClose("RootMayBeAvailable"));
            t.Start();
            // Every close of this window ends the application; there is no flag to skip it.
            System.Windows.Application.Current.Shutdown();
        }


        private void btnChatUs_Click(object sender, RoutedEventArgs e)
        {

            Thread t = new Thread(App.sendEventOpenChat);
            t.Start();
            App.ShowChatWindow();
        }

        private void btnLiveChat_Click(object sender, RoutedEventArgs e)
        {
            Thread t = new Thread(App.sendEventOpenChat);
            t.Start();
            App.ShowChatWindow();
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // Shares the Result tag with the other result windows, so activating this one hides
            // all windows except those tagged Result.
            this.Tag = "Result";
            foreach (Window window in Application.Current.Windows)
            {
                if (window != null)
                {
                    if (window.Tag == null || window.Tag.ToString() != "Result")
                    {
                        window.Hide();
                    }
                }
            }
        }

        private void lblNotify_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // ShowDialog blocks this handler until the notify window closes.
            NotifyMeWindow nmw = new NotifyMeWindow();
            nmw.ShowDialog();
        }

        private void btnNotifyMe_Click(object sender, RoutedEventArgs e)
        {
            NotifyMeWindow nmw = new NotifyMeWindow();
            nmw.ShowDialog();

        }
    }
}
