/*
 * Keeps app-wide settings and session state in static fields, opens the chat window, closes plugin
 * device windows and posts usage hits to an analytics endpoint. The hosts, tracking id, version
 * and cid are plain statics that other code reads, so they must be assigned before a window or
 * send method uses them. The three send methods follow the same path: build a form-encoded body
 * from trackingId, cid, versionApp and a hit-specific part, POST it synchronously, read and
 * discard the reply, then close everything. Any failure is caught, its response closed and its
 * message written to the console, so callers never see an exception.
 */
using System;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Net;
using System.IO;

namespace quanoTix
{
    public partial class App : Application
    {
        /// <summary>
        /// Base address that WebWindow appends its auth paths to.
        /// </summary>
        public static string host = "";
        /// <summary>
        /// Chat page address; ZopimWindow.openZopim appends the user and device query string to it.
        /// </summary>
        public static string hostChat = "";
        public static string registerLink = "";

        public static string analyticsHost = "";
        public static String trackingId = "";
        public static string versionApp = "";

        /// <summary>
        /// Read by ZopimWindow.openZopim to prefill the chat; null picks a shorter chat address.
        /// </summary>
        public static User currentUser = null;
        /// <summary>
        /// A null device makes the chat address carry empty model, android and build values.
        /// </summary>
        public static Device currentDevice = null;


        /// <summary>
        /// Sent as the cid field in every analytics post.
        /// </summary>
        public static int cid = 0;

        /// <summary>
        /// Shows the full exception text, stack included; e.Handled is left false, so WPF still
        /// treats the exception as unhandled after the box is dismissed.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.ToString());
        }



        /// <summary>
        /// Holds the most recent chat window only; each ShowChatWindow replaces it without closing
        /// the earlier one.
        /// </summary>
        private static ZopimWindow zopimWindow;


        public static void ShowChatWindow()
        {
            zopimWindow = new ZopimWindow();
           // The chat address is loaded before the window is shown.
           zopimWindow.openZopim();
            zopimWindow.Show();

        }

        /// <summary>
        /// Closes only windows from this assembly whose runtime type name is exactly
        /// quanoTix.PluginDeviceWindow, showing a message box before each close; every other window
        /// is just logged.
        /// </summary>
        public static void CloseWindow()
        {
            var asm = Assembly.GetExecutingAssembly();

            foreach (Window win in App.Current.Windows)
            {
                if (win.GetType().Assembly == asm && win.GetType().ToString() == "quanoTix.PluginDeviceWindow")
                {
                    MessageBox.Show("close " + win.GetType().ToString());
                    win.Close();
                }
                else
                {
                    Console.WriteLine("not close "+win.GetType().ToString());

                }
            }
        }

        /// <summary>
        /// Posts a screenview hit with page in the cd field. For example, with page "Main" and cid
        /// 0, the body is "v=1&amp;tid=" + trackingId +
        /// "&amp;cid=0&amp;t=screenview&amp;cd=Main&amp;an=One PriroRa Windows&amp;av=" +
        /// versionApp.
        /// </summary>
        public static void SendStatistic(String page)
        {
            WebResponse response = null;
            try
            {
                WebRequest request = WebRequest.Create(analyticsHost);

                request.Method = "POST";



                String post = "v=1&tid=" + trackingId + "&cid=" + cid + "&t=screenview&cd=" + page + "&an=One PriroRa Windows&av=" + versionApp;

                byte[] postBytes = Encoding.UTF8.GetBytes(post);

                request.ContentType = "application/x-www-form-urlencoded";

                // Uses the UTF-8 byte count, not the string length, and must be set before the
                // request stream is opened.
                request.ContentLength = postBytes.Length;



                Stream requestStream = request.GetRequestStream();



                // Send form data 

                requestStream.Write(postBytes, 0, postBytes.Length);

                requestStream.Close();



                // Blocks the calling thread until the server answers or the request fails.
                response = request.GetResponse();

                Console.WriteLine(((HttpWebResponse)response).Cookies);



                requestStream = response.GetResponseStream();

                StreamReader sr = new StreamReader(requestStream);

                // The body is read only to drain it; the reader, stream and response are then
                // closed.
                sr.ReadToEnd();

                sr.Close();
                requestStream.Close();
                response.Close();

            }catch(Exception e)
            {
                (e as WebException)?.Response?.Close();
                // Closes the response if GetResponse succeeded before a later step threw; the
                // exception is not rethrown.
                if (response != null) response.Close();
                Console.WriteLine(e.Message);
            }
            

        }

        /// <summary>
        /// Posts an event hit with fixed category and action, and also logs the HTTP status code of
        /// the reply.
        /// </summary>
        public static void sendEventOpenChat()
        {

           
                
            WebResponse response = null;
            try
            {
                WebRequest request = WebRequest.Create(analyticsHost);

                request.Method = "POST";



                String post = "v=1&tid=" + trackingId+ "&cid="+cid+"&t=event&ec=Open Live Chat&ea=Open Chat&an=One PriroRa Windows&av="+versionApp;

                byte[] postBytes = Encoding.UTF8.GetBytes(post);

                request.ContentType = "application/x-www-form-urlencoded";

                request.ContentLength = postBytes.Length;



                Stream requestStream = request.GetRequestStream();



                // Send form data 

                requestStream.Write(postBytes, 0, postBytes.Length);

                requestStream.Close();



                response = request.GetResponse();

                Console.WriteLine(((HttpWebResponse)response).Cookies);



                requestStream = response.GetResponseStream();

                StreamReader sr = new StreamReader(requestStream);

                sr.ReadToEnd();

                Console.WriteLine("response CODE "+((HttpWebResponse)response).StatusCode);

                sr.Close();
                requestStream.Close();
                response.Close();

            }
            catch (Exception e)
            {
                (e as WebException)?.Response?.Close();
                if (response != null) response.Close();
                Console.WriteLine(e.Message);
            }
           
    }

        public static void sendEventClose(String page)
        {

            WebResponse response = null;
            try
            {
                WebRequest request = WebRequest.Create(analyticsHost);

                request.Method = "POST";



                // The category embeds page, so page "Chat" gives ec=Close Chat.
                String post = "v=1&tid=" + trackingId + "&cid=" + cid + "&t=event&ec=Close " + page + "&ea=Close&an=One PriroRa Windows&av=" + versionApp;

                byte[] postBytes = Encoding.UTF8.GetBytes(post);

                request.ContentType = "application/x-www-form-urlencoded";

                request.ContentLength = postBytes.Length;



                Stream requestStream = request.GetRequestStream();



                // Send form data 

                requestStream.Write(postBytes, 0, postBytes.Length);

                requestStream.Close();



                response = request.GetResponse();

                Console.WriteLine(((HttpWebResponse)response).Cookies);



                requestStream = response.GetResponseStream();

                StreamReader sr = new StreamReader(requestStream);

                sr.ReadToEnd();

                Console.WriteLine("response CODE " + ((HttpWebResponse)response).StatusCode);

                sr.Close();
                requestStream.Close();
                response.Close();
            }
            catch (Exception e)
            {
                (e as WebException)?.Response?.Close();
                if (response != null) response.Close();
                Console.WriteLine(e.Message);
            }

        }

    }



}
