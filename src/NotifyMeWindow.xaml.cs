using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;

namespace quanoTix
{
    /// <summary>
    /// Asks the server to e-mail the user once root is available for the current device.
    /// </summary>
    public partial class NotifyMeWindow : Window
    {
        public NotifyMeWindow()
        {
            InitializeComponent();
            Thread threadStatistic = new Thread(new ThreadStart(() => App.SendStatistic("NotifyMe")));
            threadStatistic.Start();
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            lblError.Visibility = System.Windows.Visibility.Hidden;
            lblDone.Visibility = System.Windows.Visibility.Hidden;

            if (!Regex.IsMatch(emailTextBox.Text, @"^[a-zA-Z0-9_.+-]+@[a-zA-Z0-9-]+\.[a-zA-Z0-9-.]+$", RegexOptions.IgnoreCase))
            {
                lblError.Content = Properties.Resources.InvalidEmail;
                lblError.Visibility = System.Windows.Visibility.Visible;
                return;
            }

            string model = "";
            string android = "";
            string build = "";
            if (App.currentDevice != null)
            {
                model = App.currentDevice.model;
                android = App.currentDevice.android;
                build = App.currentDevice.build;
            }

            WebResponse response = null;
            try
            {
                WebRequest request = System.Net.WebRequest.Create(App.host + "/notifyMe");

                // Set the Method property of the request to POST.
                request.Method = "POST";

                // Create POST data and convert it to a byte array.
                string postData = "email=" + Uri.EscapeDataString(emailTextBox.Text.ToLower()) + "&model=" + Uri.EscapeDataString(model) + "&android=" + Uri.EscapeDataString(android) + "&build=" + Uri.EscapeDataString(build);
                byte[] byteArray = Encoding.UTF8.GetBytes(postData);

                // Set the ContentType property of the WebRequest.
                request.ContentType = "application/x-www-form-urlencoded";

                // Set the ContentLength property of the WebRequest.
                request.ContentLength = byteArray.Length;

                Stream dataStream = request.GetRequestStream();
                // Write the data to the request stream.
                dataStream.Write(byteArray, 0, byteArray.Length);

                // Close the Stream object.
                dataStream.Close();

                btnSubmit.IsEnabled = false;

                // Get the response.
                response = request.GetResponse();

                // Get the stream containing content returned by the server.
                dataStream = response.GetResponseStream();

                // Open the stream using a StreamReader for easy access.
                StreamReader reader = new StreamReader(dataStream);

                // Read the content.
                string responseFromServer = reader.ReadToEnd();

                // Clean up the streams.
                reader.Close();
                dataStream.Close();
                response.Close();

                Console.WriteLine("notify = " + responseFromServer);

                lblDone.Visibility = System.Windows.Visibility.Visible;
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                if (response != null) response.Close();
                Console.WriteLine(ex.Message);
                lblError.Content = Properties.Resources.ServerError;
                lblError.Visibility = System.Windows.Visibility.Visible;
            }
            finally
            {
                btnSubmit.IsEnabled = true;
            }
        }
    }
}
