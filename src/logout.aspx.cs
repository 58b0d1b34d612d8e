/*
 * On first request, clears eight user-related session keys and redirects to login.aspx; pages that
 * check Session["UserId"] then send the visitor back to login.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace VELDEVIA
{
    public partial class logout : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Session["UserId"] = null;
                Session["FullName"] = null;
                Session["Gender"] = null;
                Session["Email"] = null;
                Session["Contact"] = null;
                Session["ExpDate"] = null;
                Session["Propic"] = null;
                Session["MemberType"] = null;
                Response.Redirect("login.aspx");

            }
        }
    }
}
