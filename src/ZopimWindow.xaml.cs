/*
 * Shows the chat page in a browser and keeps the embedded browser from raising script error
 * dialogs. The constructor ties HideScriptErrors to every Navigated event. openZopim builds the
 * chat address from App.hostChat plus whatever App.currentUser and App.currentDevice provide, and
 * App.ShowChatWindow calls it before Show.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Runtime.InteropServices;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Web;
using Amazon;
using Amazon.CognitoIdentity;

namespace quanoTix
{
    /// <summary>
    /// Interaction logic for ZopimWindow.xaml
    /// </summary>

 
    public partial class ZopimWindow : Window
    {
        public ZopimWindow()
        {
            InitializeComponent();
            // Runs after each navigation, by which point the underlying browser control normally
            // exists.
            webBrowser.Navigated += (o, s) => HideScriptErrors(webBrowser, true);

        }

       

        public void openZopim()
        {
            // With both user and device set, all five fields are sent; with only a user, model,
            // android and build are sent empty; otherwise the bare address loads.
            // WebUtility.UrlEncode turns "Ann Lee" into "Ann+Lee".
            if (App.currentUser != null && App.currentDevice != null)
                webBrowser.Navigate(App.hostChat+"?name=" + WebUtility.UrlEncode(App.currentUser.name + " " + App.currentUser.l_name)  +"&email=" + WebUtility.UrlEncode(App.currentUser.email)+"&model="+ WebUtility.UrlEncode(App.currentDevice.model) + "&android=" + WebUtility.UrlEncode(App.currentDevice.android) + "&build=" + WebUtility.UrlEncode(App.currentDevice.build));
            else if (App.currentUser != null)
                webBrowser.Navigate(App.hostChat + "?name=" + WebUtility.UrlEncode(App.currentUser.name + " " + App.currentUser.l_name) + "&email=" + WebUtility.UrlEncode(App.currentUser.email) + "&model=&android=&build="  );
            else
                webBrowser.Navigate(App.hostChat);
        }

      
        private void webBrowser_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {

        }

        /// <summary>
        /// Reaches the WPF WebBrowser's non-public _axIWebBrowser2 field by reflection; if the
        /// field does not exist the method does nothing.
        /// </summary>
        public void HideScriptErrors(WebBrowser wb, bool hide)
        {
            var fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (fiComWebBrowser == null) return;
            object objComWebBrowser = fiComWebBrowser.GetValue(wb);
            if (objComWebBrowser == null)
            {
                wb.Loaded += (o, s) => HideScriptErrors(wb, hide); //In case we are to early
                return;
            }
            // Late-bound call that sets the COM browser's Silent property to hide, which
            // suppresses script error dialogs when hide is true.
            objComWebBrowser.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null, objComWebBrowser, new object[] { hide });
        }
    }
}
