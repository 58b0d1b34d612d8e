namespace VELDEVIA
{
    public partial class Reset
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvReq;
        protected global::System.Web.UI.HtmlControls.HtmlInputText Email;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::System.Web.UI.WebControls.Label lblMesasge;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvReset;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword password;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword password2;
        protected global::System.Web.UI.WebControls.Button btnReset;
        protected global::System.Web.UI.WebControls.Label lblMesage2;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvMessage;
        protected global::System.Web.UI.WebControls.Label lblSuccess;
    }
}
