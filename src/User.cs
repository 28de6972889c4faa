using System;

namespace quanoTix
{
    /// <summary>
    /// The signed-in user. MainWindow.login fills it from the /login reply with JavaScriptSerializer;
    /// BeforeRoot rebuilds it from the stored settings.
    /// </summary>
    public class User
    {
        public String name;
        public String l_name;
        public String email;
        public bool isCustomer = false;
        public bool isRooted = false;

        public User()
        {
        }

        /// <summary>
        /// username is the e-mail that the user signs in with.
        /// </summary>
        public User(String name, String l_name, String username, bool isCustomer, bool isRooted)
        {
            this.name = name;
            this.l_name = l_name;
            this.email = username;
            this.isCustomer = isCustomer;
            this.isRooted = isRooted;
        }
    }
}
