/*
 * Copies the session's MemberType into SMemberType on the first request only. On postbacks, or
 * when that session value is missing, the field stays null.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace VELDEVIA {
    public partial class Default : System.Web.UI.Page {

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected string SMemberType;

        protected void Page_Load(object sender, EventArgs e) {
            if ((!IsPostBack) && (Session["MemberType"] != null))
            {
                SMemberType = Session["MemberType"].ToString();
            }
        }
    }
    
}
