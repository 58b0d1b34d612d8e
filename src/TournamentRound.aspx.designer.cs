namespace VELDEVIA
{
    public partial class TournamentRound
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvMain;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvGolfer;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtGolferName;
        protected global::System.Web.UI.WebControls.DropDownList drpGolfer;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCourse;
        protected global::System.Web.UI.WebControls.TextBox txtRondDate;
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtender1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCourseHCP;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtHCPIndex;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBirdies;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtStrokes;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPoints;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvMessage;
        protected global::System.Web.UI.WebControls.Label lblSuccess;
    }
}
