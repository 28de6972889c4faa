/*
 * Drives the sign-in and sign-up window. Login and registration each check their form fields
 * locally, then post a URL-encoded form to App.host and wait for the reply, reporting the result
 * through labels on this window. A successful login deserializes the reply into App.currentUser,
 * copies its fields into user settings, and opens a BeforeRoot window before closing this one. A
 * successful registration shows an activation notice and clears its fields. Buttons, image clicks
 * and the Enter key all lead into these two methods, while the social buttons hand off to a
 * WebWindow.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Net;
using System.IO;
using System.Web.Script.Serialization;
using System.Text.RegularExpressions;
using quanoTix;
using System.Windows.Media.Animation;
using System.Timers;
using System.Windows.Threading;
using System.ComponentModel;
using Amazon.Util;

namespace quanoTix
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        public MainWindow()
        {
            // InitializeComponent has to run before anything below touches a named control.
            InitializeComponent();

            // Copies the configured endpoints into App's static fields; login and registration
            // build their URLs by appending "/login" and "/registerAgent" to App.host.
            App.host = Properties.Settings.Default.Host;
            App.hostChat = Properties.Settings.Default.HostChat;

            // Registers the two credential values under the profile name rootAndroid with the AWS
            // SDK's ProfileManager, on every construction of this window.
            ProfileManager.RegisterProfile("rootAndroid", "YOUR_AWS_ACCESS_KEY_ID", "YOUR_AWS_SECRET_ACCESS_KEY");            

        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            login();            
        }

        /// <summary>
        /// GetRequestStream and GetResponse are synchronous, so the UI thread blocks until the
        /// server answers or the request fails.
        /// </summary>
        private void login() {
            // Both error labels are hidden first so that only the outcome of the current attempt
            // is visible.
            lblErrorLogin.Visibility = System.Windows.Visibility.Hidden;
            lblErrorExceed.Visibility = System.Windows.Visibility.Hidden;
            if (!Regex.IsMatch(emailTextBox.Text, @"^[a-zA-Z0-9_.+-]+@[a-zA-Z0-9-]+\.[a-zA-Z0-9-.]+$", RegexOptions.IgnoreCase))
            {
                lblErrorLogin.Visibility = System.Windows.Visibility.Visible;
                return;
            }

            // Any non-empty password is accepted here; the length and character rules apply only
            // at registration.
            if (passwordTextBox.Password.Length < 1)
            {
                lblErrorLogin.Visibility = System.Windows.Visibility.Visible;
                return;
            }


            WebResponse response = null;
            try
            {
                WebRequest request = WebRequest.Create(App.host + "/login");

                // Set the Method property of the request to POST.
                request.Method = "POST";

                // Create POST data and convert it to a byte array.
                string postData = "username=" + Uri.EscapeDataString(emailTextBox.Text.ToLower()) + "&password=" + Uri.EscapeDataString(passwordTextBox.Password);
                // The email is lowercased and both values are percent-escaped, so a + or & inside
                // a password can't split the form fields. ContentLength below must be this UTF-8
                // byte count, not the string length.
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

                // The buttons are disabled only after the body has been written. The finally block
                // re-enables them on every exit, including the NoContent return.
                btnLogin.IsEnabled = false;
                btnSubmit.IsEnabled = false;

                // Get the response.
                response = request.GetResponse();

                // The response's cookie collection is only written to the console; nothing here
                // keeps it.
                Console.WriteLine(((HttpWebResponse)response).Cookies);

                // Get the stream containing content returned by the server.
                dataStream = response.GetResponseStream();

                // Open the stream using a StreamReader for easy access.
                StreamReader reader = new StreamReader(dataStream);

                // Read the content.
                string responseFromServer = reader.ReadToEnd();

                // The status code can't be read once the response is closed.
                HttpStatusCode statusCode = ((HttpWebResponse)response).StatusCode;

                // Clean up the streams.
                reader.Close();
                dataStream.Close();
                response.Close();

                Console.WriteLine("response = " + responseFromServer);


                // A 204 reply shows lblErrorExceed and returns before App.currentUser is set or
                // BeforeRoot is opened.
                if (statusCode == HttpStatusCode.NoContent)
                {
                    lblErrorExceed.Visibility = System.Windows.Visibility.Visible;
                    return;
                }

                

                // A body that isn't valid JSON for User throws here and falls into the catch,
                // which shows the invalid-login message.
                JavaScriptSerializer js = new JavaScriptSerializer();
                App.currentUser = js.Deserialize<User>(responseFromServer);

                // BeforeRoot restores the signed-in user from these on the next start.
                Properties.Settings.Default.Name = App.currentUser.name;
                Properties.Settings.Default.L_name = App.currentUser.l_name;
                Properties.Settings.Default.Username = App.currentUser.email;
                Properties.Settings.Default.isCustomer = App.currentUser.isCustomer;
                Properties.Settings.Default.isRooted = App.currentUser.isRooted;
                // Save writes the user-scoped values to disk; without it they would last only for
                // this process.
                Properties.Settings.Default.Save();

                // The next window is shown before this one closes.
                BeforeRoot br = new BeforeRoot();
                br.Show();
                Close();
            }
            catch (Exception ex)
            {
                // An error status comes as a WebException whose response must be closed too.
                (ex as WebException)?.Response?.Close();
                // response is set only after GetResponse has returned, so this line covers
                // failures after that point, such as reading or deserializing the body.
                if (response != null) response.Close();
                // Every failure, whether a network error, an error status or an unreadable body,
                // shows this same text. It stays on the label, so the validation paths above later
                // show it too.
                lblErrorLogin.Content = "Invalid login or password";
                lblErrorLogin.Visibility = System.Windows.Visibility.Visible;
            }
            finally
            {
                btnLogin.IsEnabled = true;
                btnSubmit.IsEnabled = true;
            }
        }

        /// <summary>
        /// The watermark TextBlock sits over the PasswordBox and shows its hint only while the box
        /// is empty.
        /// </summary>
        private void passwordTextBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (passwordTextBox.Password.Length > 0)
            {
                watermarkPassword.Text = "";
            }
            else
            {
                watermarkPassword.Text = "Password";
            }
        }

        private void passwordRegistrationTextBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (passwordRegistrationTextBox.Password.Length > 0)
            {
                watermarkChoosePassword.Text = "";
            }
            else
            {
                watermarkChoosePassword.Text = "Choose password";
            }
        }

        private void confirmPasswordRegistrationTextBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (confirmPasswordRegistrationTextBox.Password.Length > 0)
            {
                watermarkConfirmPassword.Text = "";
            }
            else
            {
                watermarkConfirmPassword.Text = "Confirm password";
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Opens the chat window through App.
        /// </summary>
        private void Image_MouseUp(object sender, MouseButtonEventArgs e)
        {
            App.ShowChatWindow();
        }

        private void Image_MouseUp_1(object sender, MouseButtonEventArgs e)
        {
            // Clicking this image runs the same login path as the button and the Enter key.
            login();
        }

        private void btnFacebook_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The provider is chosen on the WebWindow before it is shown, and then this window
            // closes.
            WebWindow ww = new WebWindow();
            ww.openFacebook();
            ww.Show();
            this.Close();
        }

        private void btnSubmit_MouseUp(object sender, MouseButtonEventArgs e)
        {
            registration();
        }

        private void registration() {
            // Each check returns at the first failure and shows its own message, so only one
            // problem is reported at a time.
            lblErrorRegistration.Visibility = System.Windows.Visibility.Hidden;
            lblActivation.Visibility = System.Windows.Visibility.Hidden;
            // The name is split on single spaces, so "Ann Lee" gives two parts and "Ann" gives
            // one.
            String[] arr = fullnameRegistrationTextBox.Text.Trim().Split(' ');

            if (!Regex.IsMatch(emailRegistrationTextBox.Text, @"^[a-zA-Z0-9_.+-]+@[a-zA-Z0-9-]+\.[a-zA-Z0-9-.]+$", RegexOptions.IgnoreCase))
            {
                lblErrorRegistration.Content = "Invalid email";
                lblErrorRegistration.Visibility = System.Windows.Visibility.Visible;
                return;
            }

            // This tests the untrimmed text. For "   " it passes, but the split above yields one
            // empty part, and the next check reports the missing last name.
            if (fullnameRegistrationTextBox.Text.Length == 0)
            {
                lblErrorRegistration.Content = "Enter name";
                lblErrorRegistration.Visibility = System.Windows.Visibility.Visible;
                return;
            }

            if (arr.Length < 2)
            {
                lblErrorRegistration.Content = "Enter first name and last name";
                lblErrorRegistration.Visibility = System.Windows.Visibility.Visible;
                return;
            }

            // The length checks come before the pattern so that short or long passwords get their
            // own message; after them, the pattern can fail only on a disallowed character.
            if (passwordRegistrationTextBox.Password.Length < 6)
            {
                lblErrorRegistration.Content = "Password must contain at least 6 symbols";
                lblErrorRegistration.Visibility = System.Windows.Visibility.Visible;
                return;
            }

            if (passwordRegistrationTextBox.Password.Length > 32)
            {
                lblErrorRegistration.Content = "Password must contain maximum 32 symbols";
                lblErrorRegistration.Visibility = System.Windows.Visibility.Visible;
                return;
            }

            // For example "abc 123" fails here because of the space, even though its length of 7
            // passed.
            if (!Regex.IsMatch(passwordRegistrationTextBox.Password, @"^[a-zA-Z0-9$@$!%*#?&]{6,32}$"))
            {
                lblErrorRegistration.Content = "Password can contain numbers, letters and symbols $,@,$,!,%,*,#,?,&";
                lblErrorRegistration.Visibility = System.Windows.Visibility.Visible;
                return;
            }

            // The confirmation is compared last, only after the password itself has passed every
            // rule.
            if (passwordRegistrationTextBox.Password != confirmPasswordRegistrationTextBox.Password)
            {
                lblErrorRegistration.Content = "Passwords don't match";
                lblErrorRegistration.Visibility = System.Windows.Visibility.Visible;
                return;
            }
            
            WebResponse response = null;
            try
            {
                WebRequest request = System.Net.WebRequest.Create(App.host + "/registerAgent");

                // Set the Method property of the request to POST.
                request.Method = "POST";

                // Create POST data and convert it to a byte array.
                string postData = "email=" + Uri.EscapeDataString(emailRegistrationTextBox.Text.ToLower()) + "&password=" + Uri.EscapeDataString(passwordRegistrationTextBox.Password) + "&fullname=" + Uri.EscapeDataString(fullnameRegistrationTextBox.Text) + "&customer=false&upport=false&rooted=false&devices=false&lastPay=null";
                // The full name is sent untrimmed, as typed, and the remaining fields are fixed
                // values sent with every registration.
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

                btnLogin.IsEnabled = false;
                btnSubmit.IsEnabled = false;

                // Get the response.
                response = request.GetResponse();

                Console.WriteLine(((HttpWebResponse)response).Cookies);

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

                Console.WriteLine("user = " + responseFromServer);

                // Any reply that doesn't throw counts as success; the body is only logged, not
                // parsed.
                lblActivation.Visibility = System.Windows.Visibility.Visible;

                fullnameRegistrationTextBox.Text = "";
                emailRegistrationTextBox.Text = "";
                // Clearing the two password boxes raises their PasswordChanged handlers, which put
                // the watermark hints back.
                passwordRegistrationTextBox.Password = "";
                confirmPasswordRegistrationTextBox.Password = "";
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                if (response != null) response.Close();
                // A network error, an error status and a read failure all produce this one
                // message.
                lblErrorRegistration.Content = "Can't registrate user";
                lblErrorRegistration.Visibility = System.Windows.Visibility.Visible;
            }
            finally
            {
                btnLogin.IsEnabled = true;
                btnSubmit.IsEnabled = true;
            }
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter triggers login or registration depending on which form holds focus; if neither
            // form has focus, nothing happens.
            if (e.Key == Key.Enter)
            {
                if (emailTextBox.IsFocused || passwordTextBox.IsFocused)
                {
                    login();
                    return;
                }

                if (emailRegistrationTextBox.IsFocused || passwordRegistrationTextBox.IsFocused || 
                    confirmPasswordRegistrationTextBox.IsFocused || fullnameRegistrationTextBox.IsFocused)
                {
                    registration();
                    return;
                }
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void TextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void btnForgot_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void btnGoogle_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Same hand-off as the Facebook button, but it opens the Google sign-in in the
            // WebWindow.
            WebWindow ww = new WebWindow();
            ww.openGoogle();
            ww.Show();
            this.Close();
        }
    }
}
