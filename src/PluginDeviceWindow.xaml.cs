/*
 * Polls adb on a background thread until a device with USB debugging appears, then reads its
 * Android version, build, model, manufacturer and whether su is present. It posts these to the
 * server's /checkDevice, stores the reply as App.currentDevice and, on the UI thread, opens one of
 * four result windows and closes itself. isStopped, set in Window_Closing, ends the polling loop
 * and keeps showResult from opening a window after the user has closed this one. IsClosed marks
 * closes that hand over to another window; any other close reports the event and shuts the whole
 * application down.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Input;

namespace quanoTix
{
    /// <summary>
    /// Waits for the device on adb, asks the server whether it can be rooted and opens the
    /// matching result window.
    /// </summary>
    public partial class PluginDeviceWindow : Window
    {
        /// <summary>
        /// Set just before this window closes itself to hand over to another window, so
        /// Window_Closing knows not to shut the application down.
        /// </summary>
        bool IsClosed = false;

        /// <summary>
        /// Set when the window closes, for any reason; the detecting thread stops on it.
        /// </summary>
        private volatile bool isStopped = false;

        public PluginDeviceWindow()
        {
            InitializeComponent();

            Thread threadStatistic = new Thread(new ThreadStart(() => App.SendStatistic("PluginDevice")));
            threadStatistic.Start();

            Thread threadDetect = new Thread(new ThreadStart(DetectDevice));
            // A background thread, so a detector that is still polling does not keep the process
            // alive after shutdown.
            threadDetect.IsBackground = true;
            threadDetect.Start();
        }

        /// <summary>
        /// Runs adb.exe from the program's directory, hidden, and returns its trimmed standard
        /// output. Output is read to the end before WaitForExit so the child cannot block on a full
        /// pipe. Only standard output is redirected, so a command that writes only to standard
        /// error yields an empty string.
        /// </summary>
        private static string ExecuteAdb(string arguments)
        {
            ProcessStartInfo processInfo = new ProcessStartInfo(System.IO.Path.Combine(BeforeRoot.GetExecutablePath(), "adb.exe"), arguments);
            processInfo.CreateNoWindow = true;
            processInfo.UseShellExecute = false;
            processInfo.RedirectStandardOutput = true;

            try
            {
                Process process = Process.Start(processInfo);
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                process.Close();
                return output.Trim();
            }
            catch
            {
                // No adb beside the program: the caller keeps waiting.
                return "";
            }
        }

        private void DetectDevice()
        {
            // Polls every 1.5 seconds until a device appears or the window closes. Once a device
            // is found the loop runs through once and returns, so each window makes at most one
            // server check.
            while (!isStopped)
            {
                // A line "SERIAL<tab>device" means a device that allows USB debugging.
                if (Regex.IsMatch(ExecuteAdb("devices"), @"^\S+\s+device\s*$", RegexOptions.Multiline))
                {
                    string android = ExecuteAdb("shell getprop ro.build.version.release");
                    string build = ExecuteAdb("shell getprop ro.build.display.id");
                    string model = ExecuteAdb("shell getprop ro.product.model");
                    string manufacturer = ExecuteAdb("shell getprop ro.product.manufacturer");
                    // When su exists, `which su` prints its absolute path, such as
                    // /system/xbin/su; otherwise it prints nothing. A leading slash therefore
                    // counts as already rooted.
                    bool isRooted = ExecuteAdb("shell which su").StartsWith("/");
                    checkDevice(android, build, model, manufacturer, isRooted);
                    return;
                }
                Thread.Sleep(1500);
            }
        }

        /// <summary>
        /// Runs on the detecting thread. It posts the device data as a form, turns the JSON reply
        /// into a Device and overwrites its model, android and build with the values read from adb.
        /// It then publishes the Device as App.currentDevice before handing showResult to the UI
        /// thread. The manufacturer is sent but not kept on Device.
        /// </summary>
        private void checkDevice(string android, string build, string model, string manufacturer, bool isRooted)
        {
            WebResponse response = null;
            try
            {
                WebRequest request = WebRequest.Create(App.host + "/checkDevice");

                // Set the Method property of the request to POST.
                request.Method = "POST";

                // Create POST data and convert it to a byte array.
                string postData = "model=" + Uri.EscapeDataString(model) + "&manufacturer=" + Uri.EscapeDataString(manufacturer) + "&android=" + Uri.EscapeDataString(android) + "&build=" + Uri.EscapeDataString(build);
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

                Console.WriteLine("device = " + responseFromServer);

                JavaScriptSerializer js = new JavaScriptSerializer();
                // Fields absent from the reply keep their defaults: warranty false, cost 0 and
                // root null.
                Device device = js.Deserialize<Device>(responseFromServer);
                device.model = model;
                device.android = android;
                device.build = build;
                App.currentDevice = device;

                // Dispatcher.Invoke blocks this thread until showResult has run, since windows
                // must be created on the UI thread.
                Dispatcher.Invoke(new Action(() => showResult(android, build, model, manufacturer, isRooted)));
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                if (response != null) response.Close();
                Console.WriteLine(ex.Message);
                // DetectDevice returns after this call either way, so a failed check is not
                // retried; only the status label changes.
                Dispatcher.Invoke(new Action(() => lblStatus.Content = Properties.Resources.ServerError));
            }
        }

        private void showResult(string android, string build, string model, string manufacturer, bool isRooted)
        {
            // The user may have closed this window while the server call was running; no result
            // window opens then.
            if (isStopped)
            {
                return;
            }

            // An su already on the device wins over the server verdict. Otherwise "available" and
            // "maybe" each get their own window, and anything else, including a null root, falls
            // to the not-available window.
            if (isRooted)
            {
                RootCompleteWindow rootComplete = new RootCompleteWindow();
                rootComplete.Show();
            }
            else if (App.currentDevice.root == "available")
            {
                ResultsWindow results = new ResultsWindow();
                results.setData(android, build, model, manufacturer);
                results.Show();
            }
            else if (App.currentDevice.root == "maybe")
            {
                RootMayBeAvailableWindow mayBe = new RootMayBeAvailableWindow();
                mayBe.setData(android, build, model, manufacturer);
                mayBe.Show();
            }
            else
            {
                RootNotAvailableWndow notAvailable = new RootNotAvailableWndow();
                notAvailable.setData(android, build, model, manufacturer);
                notAvailable.Show();
            }

            IsClosed = true;
            Close();
        }

        private void lblWhereToFind_MouseUp(object sender, MouseButtonEventArgs e)
        {
            WebWindow ww = new WebWindow();
            ww.openInfo();
            ww.Show();
        }

        private void lblDriverFail_MouseUp(object sender, MouseButtonEventArgs e)
        {
            WebWindow ww = new WebWindow();
            ww.openHTCHelp();
            ww.Show();
        }

        private void lblNotDetecting_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Set before Close so that leaving without detection opens the next window instead of
            // shutting the application down.
            IsClosed = true;
            ResultsWithoutDeviceInfo window = new ResultsWithoutDeviceInfo();
            window.Show();
            Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Set first on every close, so the detecting thread stops and a pending showResult
            // opens nothing.
            isStopped = true;
            if (!IsClosed)
            {
                Thread threadClose = new Thread(new ThreadStart(() => App.sendEventClose("PluginDevice")));
                threadClose.Start();
                // Reached only when the close is not a hand-over; closing this window then ends
                // the application.
                Application.Current.Shutdown();
            }
        }
    }
}
