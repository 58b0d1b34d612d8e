namespace VELDEVIA
{
    public partial class MemberReg
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvMain;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvClub;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtClubName;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtFirstName;

        protected global::System.Web.UI.HtmlControls.HtmlInputText LastName;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvMemberType;

        protected global::System.Web.UI.HtmlControls.HtmlSelect MemberType;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCellPhone;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEmail;

        protected global::System.Web.UI.HtmlControls.HtmlInputPassword txtPassword;

        protected global::System.Web.UI.WebControls.TextBox txtHCP;

        protected global::System.Web.UI.WebControls.RadioButton rdMale;

        protected global::System.Web.UI.WebControls.RadioButton rdFemail;

        protected global::System.Web.UI.WebControls.CheckBox chkPrivate;

        protected global::System.Web.UI.WebControls.FileUpload flLogo;

        protected global::System.Web.UI.HtmlControls.HtmlImage imgprofile;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvGG;

        protected global::System.Web.UI.HtmlControls.HtmlInputText Twitter;

        protected global::System.Web.UI.HtmlControls.HtmlInputText Instagram;

        protected global::System.Web.UI.HtmlControls.HtmlInputText YearsPlaying;

        protected global::System.Web.UI.HtmlControls.HtmlInputText FavouriteCourse;

        protected global::System.Web.UI.HtmlControls.HtmlInputText HomeCourse;

        protected global::System.Web.UI.HtmlControls.HtmlInputText GolfClub;

        protected global::System.Web.UI.HtmlControls.HtmlInputText DreamCourse;

        protected global::System.Web.UI.HtmlControls.HtmlInputText Excuse;

        protected global::System.Web.UI.HtmlControls.HtmlInputText Nemesis;

        protected global::System.Web.UI.HtmlControls.HtmlInputText FavouriteGolfer;

        protected global::System.Web.UI.HtmlControls.HtmlInputText CourseDestination;

        protected global::System.Web.UI.HtmlControls.HtmlInputText Household;

        protected global::System.Web.UI.HtmlControls.HtmlInputText Quote;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvMessage;

        protected global::System.Web.UI.WebControls.Label lblSuccess;
    }
}
