namespace VELDEVIA
{
    public partial class login
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputText Email;

        protected global::System.Web.UI.HtmlControls.HtmlInputPassword Password;

        protected global::System.Web.UI.WebControls.Button btnSubmit;

        protected global::System.Web.UI.WebControls.Label lblMesasge;

        protected global::System.Web.UI.WebControls.Button btnClub;

        protected global::System.Web.UI.WebControls.Label lblClubMessage;
    }
}
