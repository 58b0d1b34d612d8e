/*
 * Declares a page with an email text input, an invite button and a member data grid. Its Page_Load
 * does nothing, so these controls get no data here.
 */
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace VELDEVIA
{
    public partial class ClubMembers : System.Web.UI.Page
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEmail;
        protected global::System.Web.UI.WebControls.Button btnInvite;
        protected global::System.Web.UI.WebControls.DataGrid DgMembers;
        protected void Page_Load(object sender, System.EventArgs e)
        {

        }
    }
}
