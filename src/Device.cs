using System;

namespace quanoTix
{
    /// <summary>
    /// The connected device as the server sees it. JavaScriptSerializer fills it from the
    /// /checkDevice reply; root is the server's verdict: "available", "maybe" or "no".
    /// </summary>
    public class Device
    {
        public String model;
        public String android;
        public String build;
        public String root;
        public bool warranty = false;
        public int cost = 0;
    }
}
