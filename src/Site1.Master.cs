/*
 * Copies the session user id and member type into protected fields on the first request, for the
 * master page markup to read.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data.SqlClient;



namespace VELDEVIA
{
    public partial class Site1 : System.Web.UI.MasterPage
    {
        /// <summary>
        /// Starts as "", so without a signed-in user or on a postback the markup sees "", while
        /// SMemberType stays null.
        /// </summary>
        protected string SSessionUserId="";
        protected string SMemberType;

        protected void Page_Load(object sender, EventArgs e)
        {
    

            if (!IsPostBack)
            {
                if (Session["UserId"] != null)
                {
                    SSessionUserId = Session["UserId"].ToString();
                }

                if (Session["MemberType"] != null)
                {
                    SMemberType = Session["MemberType"].ToString();
                }
            }
        }

    }
}
