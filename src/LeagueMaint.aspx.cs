/*
 * Creates or edits a league for the signed-in user, and a request without Session["UserId"] is
 * sent to the login page. The first request fills the club list for the user. When an encrypted Id
 * is in the query string, it also loads that league into the form, keeps its logo path in
 * ViewState and builds a link for capturing a new round. Save sends every field and the logo path
 * to one insert-or-update procedure, passing 0 as the Id when none was loaded. It then shows the
 * returned message either in the success panel or as a red error.
 */
namespace VELDEVIA
{
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Data.SqlClient;

    public class LeagueMaint : Page
    {
        protected string SCapture;
        protected HtmlGenericControl dvMain;
        protected HtmlImage imgLogo;
        protected HtmlInputText txtName;
        protected DropDownList drpClub;
        protected TextBox txtStartDate;
        protected AjaxControlToolkit.CalendarExtender CalendarExtender1;
        protected TextBox txtEndDate;
        protected AjaxControlToolkit.CalendarExtender CalendarExtender2;
        protected HtmlInputText txtRoundFee;
        protected HtmlInputText PriceMoney;
        protected HtmlInputText txtMinRounds;
        protected FileUpload flLogo;
        protected Button btnSave;
        protected Label lblMessage;
        protected HtmlGenericControl dvMessage;
        protected Label lblSuccess;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["UserId"] == null)
            {
                // Redirect with only a URL ends the response, so nothing below runs for a visitor
                // who is not signed in.
                Response.Redirect("login.aspx");
            }

            if (!IsPostBack)
            {
                if (Request.QueryString["Id"] != null)
                {
                    ViewState["Id"] = GenFuncs.Decrypt(Request.QueryString["Id"].ToString());
                }

                DAL cDal = new DAL();
                // Clubs are loaded before LoadLeagueInformation because it selects the league's
                // club by value, which needs the items to be present.
                cDal.PopulateComboByTable(drpClub, "Sp_Select_GolferClubs", Application["Conn"].ToString(),
                    cDal.Pramz(Session["UserId"].ToString()), false, "ClubName", "Id");
            }

            // ViewState["Id"] is only set from the query string above, so this loads a league only
            // on the first request of an edit.
            if (!IsPostBack && ViewState["Id"] != null)
            {
                LoadLeagueInformation();
            }
        }

        //Load league information
        private void LoadLeagueInformation()
        {
            try
            {
                DAL cDal = new DAL();
                SqlDataReader dr =
                    cDal.OpenReader(Application["Conn"].ToString(), "Sp_Select_LeagueById",
                        cDal.Pramz(ViewState["Id"].ToString()));

                if (dr.Read())
                {                    
                    txtName.Value = dr["Name"].ToString();
                    drpClub.SelectedValue = dr["ClubId"].ToString();
                    txtStartDate.Text = dr["StartDate"].ToString();
                    txtEndDate.Text = dr["EndDate"].ToString();
                    txtMinRounds.Value = dr["MinGames"].ToString();
                    txtRoundFee.Value = dr["EntryFee"].ToString();
                    // Kept so that a save without a new upload still sends the existing logo path.
                    ViewState["Logo"] = dr["Logo"].ToString();
                    imgLogo.Src = dr["Logo"].ToString();
                    // Raw HTML link, built only when the league row was found, carrying the league
                    // Id encrypted again for LeagueRound.
                    SCapture = "<p><u><a href=\"LeagueRound.aspx?Lid=" + GenFuncs.Encrypt(ViewState["Id"].ToString()) + "\"> Capture New Round </a></u></p>";
                }

                dr.Close();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        protected void btnSave_OnClick(object sender, EventArgs e)
        {
            try
            {
                DAL cDal = new DAL();
                int iId = ViewState["Id"] != null ? Convert.ToInt32(ViewState["Id"]) : 0;

                if (flLogo.HasFile)
                {
                    ViewState["Logo"] = GenFuncs.UploadFile(flLogo, "IMAGE", "images", Server.MapPath(""));
                }

                // A new league saved without an upload has no logo entry, so "" is stored to give
                // the ToString call in the parameter list a value.
                ViewState["Logo"] = ViewState["Logo"] == null ? "" : ViewState["Logo"].ToString();
               
                SqlDataReader dr = cDal.OpenReader( Application["Conn"].ToString(), "Sp_InsertUpdate_League",
                    cDal.Pramz(iId.ToString(), txtName.Value.ToString(), drpClub.SelectedValue.ToString(), txtStartDate.Text, 
                        txtEndDate.Text,txtMinRounds.Value.ToString(), txtRoundFee.Value.ToString(), ViewState["Logo"].ToString(),
                        Session["UserId"].ToString()));
                string sSuccess = "";
                string sMsg = "";
                if (dr.Read())
                {
                    sSuccess = dr["Success"].ToString();
                    sMsg = dr["msg"].ToString();
                }
                dr.Close();

                // Only "1" and "0" change the page; any other value, or no row at all, leaves the
                // form as it was with no message.
                if (sSuccess == "1")
                {
                    dvMain.Visible = false;
                    dvMessage.Visible = true;
                    lblSuccess.Text = sMsg;
                }
                else if (sSuccess == "0")
                {
                    lblMessage.ForeColor = System.Drawing.Color.Red;
                    lblMessage.Text = sMsg;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

    }
}
