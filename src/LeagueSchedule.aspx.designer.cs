namespace VELDEVIA
{
    public partial class LeagueSchedule
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvMain;
        protected global::System.Web.UI.WebControls.Label lblMessage2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtLeagueName;
        protected global::System.Web.UI.WebControls.DropDownList drpLeagueName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCourse;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtFee;
        protected global::System.Web.UI.WebControls.TextBox txtRondDate;
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtender1;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.WebControls.DropDownList drpLeagues;
        protected global::System.Web.UI.WebControls.DataGrid DgRounds;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvMessage;
        protected global::System.Web.UI.WebControls.Label lblSuccess;
    }
}
