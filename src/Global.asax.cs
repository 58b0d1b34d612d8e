/*
 * At application start, stores the connection-string settings named DSN under the application key
 * "Conn". Pages call ToString() on it to get the string.
 */
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace VELDEVIA {
    public partial class Global : System.Web.HttpApplication {

        protected void Application_Start(object sender, EventArgs e) {
            Application["Conn"] = ConfigurationManager.ConnectionStrings["DSN"];
        }
    }
}
