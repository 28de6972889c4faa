/*
 * Hosts a browser that loads either an auth page under App.host or one of two fixed help pages.
 * The isLogin and isInfo flags record which kind of page was loaded last. On closing, a new
 * MainWindow is shown only when both flags are false, as after openFacebook, openGoogle or no open
 * call at all, and isClosed lets the owner see that the window has gone.
 */
using System.Windows;
using System.Windows.Controls;

namespace quanoTix
{
    /// <summary>
    /// Interaction logic for WebWindow.xaml
    /// </summary>
    public partial class WebWindow : Window
    {
        private bool isLogin = false;
        private bool isInfo = false;

        /// <summary>
        /// Public so the owner can check it; the two help methods reset it to false.
        /// </summary>
        public bool isClosed = false;

        public WebWindow()
        {
            InitializeComponent();
        }

        public void openFacebook()
        {
            isLogin = false;
            isInfo = false;
            webBrowser.Navigate( App.host + "/auth/facebook");
        }

        public void openGoogle()
        {
            isLogin = false;
            isInfo = false;
            webBrowser.Navigate(App.host + "/auth/google");
        }

        public void openHTCHelp()
        {
            isLogin = false;
            isInfo = true;
            isClosed = false;
            webBrowser.Navigate("http://www.howtogeek.com/167723/how-to-disable-driver-signature-verification-on-64-bit-windows-8.1-so-that-you-can-install-unsigned-drivers/");
        }

        public void openInfo()
        {
            isLogin = false;
            isInfo = true;
            isClosed = false;
            webBrowser.Navigate("http://www.quanotix.example/enable-usb-debugging-for-android/");
        }


        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            isClosed = true;
            // Closing after a help page only closes this window, while closing after an auth page
            // brings up a fresh MainWindow.
            if ( !isLogin && !isInfo)
            {
                MainWindow w = new MainWindow();
                w.Show();
            }
        }
    }
}
