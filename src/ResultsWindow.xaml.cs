/*
 * Shows a detected device's manufacturer, model, Android version and build, and reports a
 * RootAvailable statistic on a background thread as soon as it is created. setData fills the
 * labels and, when only a version is known, hides the build row and lifts the drivers row into its
 * slot. Purchase Now opens a store cart in the browser with the device details and, for a
 * signed-in user, name and email. Root Now asks the server whether the signed-in user's email
 * belongs to a customer and, if the request succeeds, hands off to BeforeRoot. IsClosed lets that
 * hand-off close this window without Window_Closing ending the application.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Net;
using System.Runtime.CompilerServices;
using System.IO;
using System.ComponentModel;
using System.Threading;
using System.Web.Script.Serialization;



namespace quanoTix
{
    /// <summary>
    /// Логика взаимодействия для ResultsWindow.xaml
    /// </summary>
    public partial class ResultsWindow : Window
    {
        public String androidVersion;
        public String model;
        public String manufacturer;
        public bool isPaid = false;
        /// <summary>
        /// Set only by the Root Now hand-off, just before this window closes itself, so
        /// Window_Closing skips the close event and the shutdown.
        /// </summary>
        private bool IsClosed = false;
        public ResultsWindow()
        {
            InitializeComponent();
            System.Threading.Thread t = new System.Threading.Thread(() => App.SendStatistic("RootAvailable"));
            t.Start();
        }
        /// <summary>
        /// The short layout applies only when androidVersion has more than one character and build
        /// is null or at most one character; for example, version "9" with build "" falls to the
        /// else branch and both labels are shown.
        /// </summary>
        public void setData(String androidVersion,String build,String model,String manufacturer)
        {
            lblDeviceModel.Content = manufacturer + "-" + model;
            lblDrivers.Content = Properties.Resources.Installed;
            if(androidVersion!=null && androidVersion.Length > 1 && (build == null || build.Length <= 1))
            {
                
                lblAndroidVersion.Content = androidVersion;
                lblBuildNumber.Visibility = System.Windows.Visibility.Hidden;
                lblBuildNumberTitle.Visibility = System.Windows.Visibility.Hidden;
                // The hidden build row's margins are copied so the drivers row moves up into the
                // empty slot.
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

        /// <summary>
        /// A close the user starts sends the close event in the background and shuts down the whole
        /// application.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(!IsClosed)
            { 
                System.Threading.Thread t = new System.Threading.Thread(() => App.sendEventClose("RootAvailable"));
                t.Start();
                System.Windows.Application.Current.Shutdown();
             }

        }

        /// <summary>
        /// Blocking POST of a form-encoded event to App.analyticsHost, with eventName as both ec
        /// and ea; callers run it on their own thread. Any exception is caught and written to the
        /// console, so a failed send never reaches the caller.
        /// </summary>
        public void sendEvent(string eventName)
        {
            WebResponse response = null;
            try
            {
                WebRequest request = WebRequest.Create(App.analyticsHost);

                request.Method = "POST";

                string postData = "v=1&tid="+App.trackingId+"&cid="+App.cid+"&t=event&ec="+eventName+"&ea="+ eventName+"&an=One PriroRa Windows&av="+App.versionApp;
              
                byte[] byteArray = Encoding.UTF8.GetBytes(postData);

                // Set the ContentType property of the WebRequest.
                request.ContentType = "application/x-www-form-urlencoded";

                // The length is the UTF-8 byte count, not the character count, and must be set
                // before the request stream is opened.
                request.ContentLength = byteArray.Length;

                // Get the request stream.
                Stream dataStream = request.GetRequestStream();

                // Write the data to the request stream.
                dataStream.Write(byteArray, 0, byteArray.Length);

                // Close the Stream object.
                dataStream.Close();

                // Get the response.
                response = request.GetResponse();

                Console.WriteLine(((HttpWebResponse)response).Cookies);

                // Get the stream containing content returned by the server.
                dataStream = response.GetResponseStream();

                // Open the stream using a StreamReader for easy access.
                StreamReader reader = new StreamReader(dataStream);

                // Read the content.
                reader.ReadToEnd();

                Console.WriteLine("response CODE " + ((HttpWebResponse)response).StatusCode);

                // Clean up the streams.
                reader.Close();
                dataStream.Close();
                response.Close();
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                // Covers failures that happen after GetResponse returned, such as while reading
                // the body.
                if (response != null) response.Close();

                Console.WriteLine(ex.Message);


            }
        }
        private void btnLiveChat_Click(object sender, RoutedEventArgs e)
        {
            Thread t = new Thread(App.sendEventOpenChat);
            t.Start();
            App.ShowChatWindow();
        }



        /// <summary>
        /// Process.Start hands the URL to the shell, which opens it in the default browser; every
        /// text value is URL-encoded, while warranty and cost go in as plain numbers.
        /// </summary>
        private void btnPurchaseNow_Click(object sender, RoutedEventArgs e)
        {
            System.Threading.Thread t = new System.Threading.Thread(() => sendEvent("Click Purchase Now"));
            t.Start();

          // wrt turns App.currentDevice.warranty into 1 or 0 for the warranity parameter.
          int wrt = 0;
            if (App.currentDevice.warranty)
            {
                wrt = 1;
            }
            
            if(App.currentUser != null)
            {
                System.Diagnostics.Process.Start("http://www.store.example/cart?firstname=" + System.Net.WebUtility.UrlEncode(App.currentUser.name) + "&lastname="+ System.Net.WebUtility.UrlEncode(App.currentUser.l_name) + "&email="+System.Net.WebUtility.UrlEncode(App.currentUser.email)+"&model="+ System.Net.WebUtility.UrlEncode(App.currentDevice.model) + "&build="+ System.Net.WebUtility.UrlEncode(App.currentDevice.build) + "&android=" + System.Net.WebUtility.UrlEncode(App.currentDevice.android)+"&warranity="+wrt.ToString()+"&cost="+ App.currentDevice.cost.ToString());
            }
            else
            {
                System.Diagnostics.Process.Start("http://www.store.example/cart?model=" + System.Net.WebUtility.UrlEncode(App.currentDevice.model) + "&build=" + System.Net.WebUtility.UrlEncode(App.currentDevice.build) + "&android=" + System.Net.WebUtility.UrlEncode(App.currentDevice.android) + "&warranity=" + wrt.ToString()+"&cost="+ App.currentDevice.cost.ToString());
            }
        }


        private void btnRootNow_Click(object sender, RoutedEventArgs e)
        {
            System.Threading.Thread t = new System.Threading.Thread(() => sendEvent("PriroRa Now"));
            t.Start();
            // Without a signed-in user the login window opens modally and nothing else happens in
            // this handler.
            if (App.currentUser == null)
            {
                MainWindow lw = new MainWindow();
                lw.ShowDialog();
            }
            else 
            try
            {
                // GetResponse throws a WebException for an HTTP error status, so only a normal
                // response reaches the lines that mark the user a customer; any exception instead
                // shows PleasePurchase and leaves this window open.
                WebRequest request = WebRequest.Create(App.host+"/checkCustomer");

                request.Method = "POST";

                string postData = "email=" + System.Net.WebUtility.UrlEncode(App.currentUser.email);
                byte[] byteArray = Encoding.UTF8.GetBytes(postData);

                // Set the ContentType property of the WebRequest.
                request.ContentType = "application/x-www-form-urlencoded";

                request.ContentLength = byteArray.Length;

                // Get the request stream.
                Stream dataStream = request.GetRequestStream();

                // Write the data to the request stream.
                dataStream.Write(byteArray, 0, byteArray.Length);

                // Close the Stream object.
                dataStream.Close();

                // Get the response.
                WebResponse response = request.GetResponse();

                Console.WriteLine(((HttpWebResponse)response).StatusDescription);

                // Get the stream containing content returned by the server.
                dataStream = response.GetResponseStream();

                // Open the stream using a StreamReader for easy access.
                StreamReader reader = new StreamReader(dataStream);

                // Read the content.
                reader.ReadToEnd();

                // Clean up the streams.
                reader.Close();
                dataStream.Close();
                response.Close();

                App.currentUser.isCustomer = true;
                // Must be set before Close, otherwise Window_Closing would shut down the
                // application as BeforeRoot opens.
                this.IsClosed = true;
                BeforeRoot br = new BeforeRoot();
                br.Show();
                this.Close();
            }
            catch (Exception)
            {
                MessageBox.Show(Properties.Resources.PleasePurchase);


            }
        }

        /// <summary>
        /// Tags itself Result and hides each open window whose Tag is missing or different, so only
        /// windows tagged Result stay visible: this one and any other result window already
        /// activated.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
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
    }
}
