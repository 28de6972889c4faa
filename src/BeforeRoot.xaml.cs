/*
 * Prepares the app on the first window shown: it sets the UI language from a per-user registry
 * value, copies server settings into static App fields, restores a saved user, and starts
 * background threads that install the ADB driver and send statistics. The constructor runs these
 * steps in order before the window appears, and the install report blocks it. Event handlers open
 * chat, hide other windows, and on a plain close shut the whole application down unless the user
 * moved on to PluginDeviceWindow. Static helpers encrypt and decrypt strings with Windows DPAPI
 * for the current user.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace quanoTix
{
    /// <summary>
    /// Interaction logic for BeforeRoot.xaml
    /// </summary>
    public partial class BeforeRoot : Window
    {
        [System.Runtime.InteropServices.DllImport("Setupapi.dll")]
        static extern int SetupCopyOEMInf(string SourceInfFileName, string OEMSourceMediaLocation, uint OEMSourceMediaType, uint CopyStyle, IntPtr DestinationInfFileName, uint DestinationInfFileNameSize, IntPtr RequiredSize, IntPtr DestinationInfFileNameComponent);

        /// <summary>
        /// Value for the OEMSourceMediaType argument of SetupCopyOEMInf, meaning the source
        /// location is a path.
        /// </summary>
        private enum OemSourcEMediaType : uint { SPOST_PATH = 0x00000001 };

        /// <summary>
        /// Extra bytes mixed into both Protect and Unprotect; data protected with other bytes
        /// cannot be unprotected, and DecryptString then returns an empty SecureString.
        /// </summary>
        private static byte[] entropy = Encoding.Unicode.GetBytes("Salt Is Not A Password");

        /// <summary>
        /// Set true only by btnRootNow_Click, so that closing this window to open
        /// PluginDeviceWindow does not shut down the application.
        /// </summary>
        bool IsClosed = false;

        public BeforeRoot()
        {
            // получая параметры языка
            try
            {
                // The registry value must be a numeric culture identifier, for example "1033" for
                // en-US. A missing value gives "" or null, int.Parse throws, and the catch keeps
                // the default culture. This runs before InitializeComponent so the window's
                // resources load in the chosen language.
                Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo(int.Parse(getlanguage()));
            }
            catch
            {

            }


            InitializeComponent();

            // msiexec can take a while, so the install runs off the UI thread; as a foreground
            // thread it keeps the process alive until it ends.
            Thread threadInstall = new Thread(new ThreadStart(InstallDriver));
            threadInstall.Start();
            
            //присваиваем адрес сервера из настроек
            App.host = Properties.Settings.Default.Host;
            App.hostChat = Properties.Settings.Default.HostChat;
            App.registerLink = Properties.Settings.Default.RegisterLink;
            App.analyticsHost = Properties.Settings.Default.AnalyticsHost;
            App.trackingId = Properties.Settings.Default.TrackingId;

            App.versionApp = Properties.Settings.Default.Version;

            // если пользователь был авторизирован, то получаем данные из настроек
            if( Properties.Settings.Default.Name != "" && Properties.Settings.Default.L_name != "" && Properties.Settings.Default.Username != "" )
            {
                // The user is restored only when name, last name and username are all non-empty.
                App.currentUser = new User(Properties.Settings.Default.Name, Properties.Settings.Default.L_name, Properties.Settings.Default.Username, Properties.Settings.Default.isCustomer, Properties.Settings.Default.isRooted);
            }

            Random random = new Random();
            // Random.Next excludes the upper bound, so cid falls in 1000 to 999999.
            App.cid = random.Next(1000, 1000000);

            // Runs on the UI thread, so the window waits for the HTTP round trip or its failure.
            completeInstall();

            Amazon.Util.ProfileManager.RegisterProfile("rootAndroid", "YOUR_AWS_ACCESS_KEY_ID", "YOUR_AWS_SECRET_ACCESS_KEY");

            Thread threadStatistic = new Thread(new ThreadStart(() => App.SendStatistic("BeforeRoot")));
            threadStatistic.Start();
        }

        private static int ExecuteCommand(string fileName, string arguments)
        {
            // Stays -1 when the process cannot be started, which callers treat as failure.
            int exitCode = -1;
            ProcessStartInfo processInfo;
            Process process;

            processInfo = new ProcessStartInfo(fileName, arguments);
            processInfo.CreateNoWindow = true;
            processInfo.UseShellExecute = false;

            try
            {
                // A missing or failing executable throws here, and the catch leaves the exit code -1.
                process = Process.Start(processInfo);
                process.WaitForExit();

                exitCode = process.ExitCode;

                process.Close();
            }
            catch
            {

            }
            return exitCode;
        }

        private void completeInstall()
        {
            // The report is sent while isFirstLaunch is false; the flag becomes true only after
            // the server answers, so a failed request is retried on the next launch.
            if(!Properties.Settings.Default.isFirstLaunch)
            {
                System.Net.WebResponse response = null;
                try
                {
                    System.Net.WebRequest webRequest = System.Net.WebRequest.Create(App.host + "/addCompleteInstall");
                    webRequest.Method = "POST";
                    string postData = "type=windows";
                    var data = Encoding.UTF8.GetBytes(postData);
                    webRequest.ContentType = "application/x-www-form-urlencoded";
                    webRequest.ContentLength = data.Length;
                    var stream = webRequest.GetRequestStream();
                    stream.Write(data, 0, data.Length);
                    stream.Close();
                    response = webRequest.GetResponse();
                    stream = response.GetResponseStream();
                    var reader = new System.IO.StreamReader(stream);
                    // The body is read and discarded; only a completed response matters.
                    reader.ReadToEnd();
                    reader.Close();
                    stream.Close();
                    response.Close();
                    Properties.Settings.Default.isFirstLaunch = true;
                    Properties.Settings.Default.Save();
                }
                catch( Exception ex )
                {
                    (ex as System.Net.WebException)?.Response?.Close();
                    // Closes any response obtained before the exception so its connection is
                    // released.
                    if (response != null) response.Close();
                    Console.WriteLine(ex.ToString());
                }
            }
        }

        internal static string GetExecutablePath()
        {
            // Uses the assembly location, so the result does not depend on the current working
            // directory.
            return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }

        private void InstallDriver()
        {
            // Once a successful install has been saved, msiexec is not run again.
            if(!Properties.Settings.Default.DriverInstalled)
            {
                try
                {
                    // The installer is taken from the executable folder, whatever the working directory.
                    String driver = GetExecutablePath() + "\\UniversalAdbDriverSetup.msi";

                    // /i installs the package and /qn runs it with no user interface. msiexec
                    // returns 0 on success and 3010 on success that needs a restart; on any other
                    // code DriverInstalled stays false and the install is tried again next launch.
                    int exitCode = ExecuteCommand("msiexec", "/i \"" + driver + "\" /qn");
                    if (exitCode != 0 && exitCode != 3010) return;
                    Properties.Settings.Default.DriverInstalled = true;
                    Properties.Settings.Default.Save();
                } catch {

                }
            }
        }


        private void Image_MouseUp(object sender, MouseButtonEventArgs e)
        {

            Thread statistic = new Thread(new ThreadStart(App.sendEventOpenChat));
            statistic.Start();

            App.ShowChatWindow();
        }


        private void Window_Activated(object sender, EventArgs e)
        {
            // Marks this window so the loop below skips it.
            Tag = "notClose";
            foreach (Window window in Application.Current.Windows)
            {
                // Every other open window whose Tag is not "notClose" is hidden, leaving this one
                // as the only visible window.
                if (window != null && (window.Tag == null || !(window.Tag.ToString() == "notClose")))
                {
                    window.Hide();
                }
            }
        }


        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(!IsClosed)
            {
                Thread threadClose = new Thread(new ThreadStart(() => App.sendEventClose("BeforeRoot")));
                threadClose.Start();
                // Shutdown ends the application even if other windows are hidden rather than
                // closed.
                Application.Current.Shutdown();
            }
        }


        public static string EncryptString(System.Security.SecureString input)
        {
            // The SecureString is turned into a plain string, encoded as UTF-16, protected for the
            // current Windows user, and returned as Base64, so only that user on that machine can
            // decrypt it.
            byte[] encryptedData = System.Security.Cryptography.ProtectedData.Protect(
                Encoding.Unicode.GetBytes(ToInsecureString(input)),
                entropy,
                System.Security.Cryptography.DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(encryptedData);
        }

        public static System.Security.SecureString DecryptString(string encryptedData)
        {
            try
            {
                // Reverses EncryptString; bad Base64, data from another user or different entropy
                // all land in the catch and give an empty SecureString.
                byte[] decryptedData = System.Security.Cryptography.ProtectedData.Unprotect(
                    Convert.FromBase64String(encryptedData),
                    entropy,
                    System.Security.Cryptography.DataProtectionScope.CurrentUser);
                return ToSecureString(Encoding.Unicode.GetString(decryptedData));
            }
            catch
            {
                return new System.Security.SecureString();
            }
        }

        public static System.Security.SecureString ToSecureString(string input)
        {
            System.Security.SecureString secure = new System.Security.SecureString();
            foreach (char c in input)
            {
                secure.AppendChar(c);
            }
            // Read-only so callers cannot append to the decrypted value.
            secure.MakeReadOnly();
            return secure;
        }

        public static string ToInsecureString(System.Security.SecureString input)
        {
            string returnValue = string.Empty;
            IntPtr ptr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(input);
            try
            {
                returnValue = System.Runtime.InteropServices.Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                // ZeroFreeBSTR clears the unmanaged copy before freeing it, even when conversion
                // throws.
                System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(ptr);
            }
            return returnValue;
        }

        private static string SecureStringToString(System.Security.SecureString value)
        {
            IntPtr valuePtr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(value);
            try
            {
                return System.Runtime.InteropServices.Marshal.PtrToStringBSTR(valuePtr);
            }
            finally
            {
                // Releases the unmanaged BSTR copy whether or not conversion succeeded.
                System.Runtime.InteropServices.Marshal.FreeBSTR(valuePtr);
            }
        }

        private void btnLogout_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // With Username empty, the next launch skips restoring App.currentUser; Name and
            // L_name are left as they are.
            Properties.Settings.Default.Password = "";
            Properties.Settings.Default.Username = "";
            Properties.Settings.Default.Save();
        }

        private void btnRootNow_Click(object sender, RoutedEventArgs e)
        {
            // Must be set before Close so Window_Closing does not call Shutdown while the next
            // window opens.
            IsClosed = true;
            PluginDeviceWindow window = new PluginDeviceWindow();
            window.Show();
            Close();
        }

        private void btnLiveChat_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as Image_MouseUp: the chat event is sent on its own thread while the chat
            // window opens at once.
            Thread statistic = new Thread(new ThreadStart(App.sendEventOpenChat));
            statistic.Start();
            App.ShowChatWindow();
        }

        private String getlanguage()
        {
            string language = "";

            // читаем параметр Lang из раздела HKCU
            try
            {
                // OpenSubKey returns null when the key is absent, leaving language empty.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\One PriroRa\\One PriroRa"))
                {
                    if (key != null)
                    {
                        Object o = key.GetValue("Lang");
                        if (o != null)
                        {
                            // A non-string value makes this null, which int.Parse in the
                            // constructor rejects.
                            language = o as String;
                        }
                    }
                }
            }
            catch
            {
              
            }
            return language;
        }
    }
}
