/*
 * Shows the root result for a device whose details were not read, with live chat and a paid root
 * path. Root Now sends an analytics event on its own thread. It then either opens the sign-in
 * dialog or asks the server at /checkCustomer whether the signed-in user has paid. An accepted
 * reply marks the user a customer and replaces this window with BeforeRoot; any exception shows
 * the purchase message. IsClosed tells moving on apart from the user closing the window, which
 * ends the whole application.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace quanoTix
{
    /// <summary>
    ///     Interaction logic for ResultsWithoutDeviceInfo.xaml
    /// </summary>
    public partial class ResultsWithoutDeviceInfo : Window
    {
        public string androidVersion;
        public string model;
        public string manufacturer;
        public bool isPaid = false;
        private bool IsClosed = false;

        public ResultsWithoutDeviceInfo()
        {
            InitializeComponent();
            var thread = new Thread(() => App.SendStatistic("RootAvailable"));
            thread.Start();
            setData();
        }

        public void setData()
        {
            lblDrivers.Content = Properties.Resources.Installed;
        }

        private void Image_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var thread = new Thread(App.sendEventOpenChat);
            thread.Start();
            App.ShowChatWindow();
        }

        /// <summary>
        /// Unless a button set IsClosed first, closing this window shuts the application down. The
        /// close event goes out on a foreground thread started just before Shutdown, so the process
        /// stays alive until that send ends.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!IsClosed)
            {
                var thread = new Thread(() => App.sendEventClose("RootAvailable"));
                thread.Start();
                Application.Current.Shutdown();
            }
        }


        /// <summary>
        /// Posts one event hit to App.analyticsHost and discards the reply body; any failure is
        /// only written to the console.
        /// </summary>
        public void sendEvent(string eventName)
        {
            WebResponse response = null;
            try
            {
                var request = WebRequest.Create(App.analyticsHost);
                request.Method = "POST";
                // The event name is used as both category and action. For example,
                // sendEvent("PriroRa Now") sends ec and ea both set to that name, plus the fixed
                // app name and App.versionApp.
                string postData = "v=1&tid=" + App.trackingId + "&cid=" + App.cid + "&t=event&ec=" + eventName + "&ea=" +
                                  eventName + "&an=One PriroRa Windows&av=" + App.versionApp;
                var byteArray = Encoding.UTF8.GetBytes(postData);
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = byteArray.Length;
                Stream dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();
                response = request.GetResponse();
                Console.WriteLine(((HttpWebResponse)response).Cookies);
                dataStream = response.GetResponseStream();
                var reader = new StreamReader(dataStream);
                reader.ReadToEnd();
                Console.WriteLine("response CODE " + ((HttpWebResponse)response).StatusCode);
                reader.Close();
                dataStream.Close();
                response.Close();
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                // A WebException that carries an HTTP error reply has that reply closed on the
                // line above. response is non-null only when the failure came after GetResponse.
                if (response != null) response.Close();
                Console.WriteLine(ex.Message);
            }
        }


        private void btnLiveChat_Click(object sender, RoutedEventArgs e)
        {
            var thread = new Thread(App.sendEventOpenChat);
            thread.Start();
            App.ShowChatWindow();
        }

        private void btnRootNow_Click(object sender, RoutedEventArgs e)
        {
            // The event is started before the sign-in check, so it is sent whether or not a user
            // is signed in.
            var thread = new Thread(() => sendEvent("PriroRa Now"));
            thread.Start();
            if (App.currentUser == null)
            {
                // The dialog is modal and nothing follows it, so after signing in the user has to
                // press Root Now again.
                var loginWindow = new MainWindow();
                loginWindow.ShowDialog();
            }
            else
            {
                try
                {
                    var request = WebRequest.Create(App.host + "/checkCustomer");
                    request.Method = "POST";
                    string postData = "email=" + App.currentUser.email;
                    var byteArray = Encoding.UTF8.GetBytes(postData);
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.ContentLength = byteArray.Length;
                    Stream dataStream = request.GetRequestStream();
                    dataStream.Write(byteArray, 0, byteArray.Length);
                    dataStream.Close();
                    WebResponse response = request.GetResponse();
                    Console.WriteLine(((HttpWebResponse)response).StatusDescription);
                    dataStream = response.GetResponseStream();
                    var reader = new StreamReader(dataStream);
                    reader.ReadToEnd();
                    reader.Close();
                    dataStream.Close();
                    response.Close();
                    App.currentUser.isCustomer = true;
                    // IsClosed is set before Close so that Window_Closing does not shut the
                    // application down.
                    IsClosed = true;
                    var beforeRoot = new BeforeRoot();
                    beforeRoot.Show();
                    Close();
                }
                catch (Exception)
                {
                    // Every failure, including a network error, shows the purchase prompt.
                    MessageBox.Show(Properties.Resources.PleasePurchase);
                }
            }
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // Each time this window is activated, it tags itself and hides every open window
            // without the "Result" tag; those windows are hidden, not closed.
            Tag = "Result";
            foreach (Window window in Application.Current.Windows)
            {
                if (window != null && (window.Tag == null || window.Tag.ToString() != "Result")) window.Hide();
            }
        }
    }
}
