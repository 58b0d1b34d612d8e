/*
 * Captures or edits one golfer's round in a league. On the first request, an encrypted round Id
 * loads that saved round. Failing that, an encrypted league Id shows its name read-only; failing
 * both, the user's own leagues decide between a fixed name and a drop-down. When
 * Session["MemberType"] is "Captain", a list of the league's golfers appears so the round can be
 * entered for someone else; otherwise it is recorded for the signed-in user. Save validates the
 * numeric and date fields, requires a round or league Id, and hands everything to one
 * insert-or-update procedure.
 */
namespace VELDEVIA
{
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Data.SqlClient;

    public class LeagueRound : Page
    {
        protected HtmlGenericControl dvMain;
        protected Label lblMessage2;
        protected HtmlInputText txtLeagueName;
        protected DropDownList drpLeagueName;
        protected HtmlGenericControl dvGolfers;
        protected DropDownList drpGolfers;
        protected HtmlInputText txtCourse;
        protected TextBox txtRondDate;
        protected AjaxControlToolkit.CalendarExtender CalendarExtender1;
        protected HtmlInputText txtCourseHCP;
        protected HtmlInputText txtHCPIndex;
        protected HtmlInputText txtBirdies;
        protected HtmlInputText txtStrokes;
        protected HtmlInputText txtPoints;
        protected CheckBox chkHNA;
        protected CheckBox chkApp;
        protected CheckBox chkFee;
        protected Button btnSave;
        protected Label lblMessage;
        protected HtmlGenericControl dvMessage;
        protected Label lblSuccess;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["UserId"] == null)
            {
                // Redirect with only a URL ends the response, so nothing below runs without a
                // session user.
                Response.Redirect("login.aspx");
            }
            if(!IsPostBack)
            { 
                DAL cDal = new DAL();
                if (Request.QueryString["LId"] != null)
                {
                    // Kept even when a round Id is also present, and save then passes it along
                    // with the round Id.
                    ViewState["LId"] = GenFuncs.Decrypt(Request.QueryString["LId"].ToString());
                }

                if (Request.QueryString["Id"] != null)
                {
                    ViewState["Id"] = GenFuncs.Decrypt(Request.QueryString["Id"].ToString());
                    // Editing an existing round skips the league and golfer lists; the league name
                    // comes from the round row itself.
                    LoadLeagueRound();
                }
                else if (ViewState["LId"] != null)
                {
                   txtLeagueName.Value = cDal.ExecuteScalar(Application["Conn"].ToString(), "Sp_SelectLeagueName",
                        cDal.Pramz(ViewState["LId"].ToString()));
                   // The name box is display-only; save uses ViewState["LId"], never this field's
                   // text.
                   txtLeagueName.Attributes.Add("disabled","disabled");

                   // ToString is called on Session["MemberType"] directly, so every signed-in
                   // session is expected to carry it.
                   if (Session["MemberType"].ToString() == "Captain")
                    {
                        dvGolfers.Visible = true;
                        cDal.PopulateComboByTable(drpGolfers, "Sp_Select_LeagueGolfers", Application["Conn"].ToString(),
                            cDal.Pramz(ViewState["LId"].ToString()),false, "Name", "Id");
                   }
               }
               else
               {
                   LoadLeagueInfo();
               }                
            }
        }
    
        //Load league information
        private void LoadLeagueInfo()
        {
            try
            {
                DAL cDal = new DAL();
                SqlDataReader dr =
                    cDal.OpenReader(Application["Conn"].ToString(), "Sp_Select_Golfer_Leagues",
                        cDal.Pramz(Session["UserId"].ToString()));

                // With no rows, neither control is changed and ViewState["LId"] stays empty, so a
                // later save stops with "Please select a league."
                if (dr.Read())
                {
                    // Only the first row is examined. A No value of "1" fixes the league to that
                    // row. Any other value hides the text box and offers all the user's leagues,
                    // fetched by a second call to the same procedure.
                    if(dr["No"].ToString() == "1")
                    {
                        txtLeagueName.Value = dr["Name"].ToString();
                        txtLeagueName.Attributes.Add("disabled","disabled");
                        // The league Id from this row becomes the one used by save and by the
                        // captain's golfer list.
                        ViewState["LId"] = dr["Id"].ToString();
                        drpLeagueName.Visible = false;

                        if (Session["MemberType"].ToString() == "Captain")
                        {
                            dvGolfers.Visible = true;
                            cDal.PopulateComboByTable(drpGolfers, "Sp_Select_LeagueGolfers",  Application["Conn"].ToString(),
                                cDal.Pramz(ViewState["LId"].ToString()), false, "Name", "Id");
                        }
                    }
                    else
                    {
                        txtLeagueName.Visible = false;
                        drpLeagueName.Visible = true;
                        // In this branch, ViewState["LId"] is filled by
                        // drpLeagueName_OnSelectedIndexChanged when the user picks a league.
                        cDal.PopulateComboByTable(drpLeagueName, "Sp_Select_Golfer_Leagues", Application["Conn"].ToString(),
                            cDal.Pramz(Session["UserId"].ToString()), false, "Name", "Id");
                    }
                }

                dr.Close();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        //Load League Round
        private void LoadLeagueRound()
        {
            try
            {
                DAL cDal = new DAL();
                SqlDataReader dr =cDal.OpenReader( Application["Conn"].ToString(), "Sp_Select_LeagueRoundById", 
                    cDal.Pramz(ViewState["Id"].ToString()));

                if (dr.Read())
                {
                    txtLeagueName.Value = dr["Name"].ToString();
                    txtLeagueName.Attributes.Add("disabled","disabled");
                    txtCourse.Value = dr["CourseName"].ToString();
                    txtRondDate.Text = dr["GameDate"].ToString();
                    txtCourseHCP.Value = dr["CourseHCP"].ToString();
                    txtHCPIndex.Value = dr["HCPIndex"].ToString();
                    txtBirdies.Value = dr["Birdies"].ToString();
                    txtStrokes.Value = dr["Strokes"].ToString();
                    txtPoints.Value = dr["Points"].ToString();
                    // Convert.ToBoolean accepts only "True" or "False" in any letter case. Other
                    // text throws, and the catch below writes the exception into the response
                    // instead of stopping the page.
                    chkHNA.Checked = Convert.ToBoolean(dr["CapturedHNA"].ToString());
                    chkApp.Checked = Convert.ToBoolean(dr["CapturedInApp"].ToString());
                    chkFee.Checked = Convert.ToBoolean(dr["FeePaid"].ToString());
                    drpLeagueName.Visible = false;
                    txtLeagueName.Visible = true;
                }

                dr.Close();
            }
            catch (Exception ex)
            {
                Response.Write(ex.ToString());
            }
        }

        //Save league round
        protected void btnSave_OnClick(object sender, EventArgs e)
        {
            try
            {
                // Validation runs first and may rewrite the two handicap fields before they are
                // read for the parameters.
                if(!ValidateFields())return;

                DAL cDal = new DAL();
                int iId = ViewState["Id"] == null ? 0 : Convert.ToInt32(ViewState["Id"]);
                int iLId = ViewState["LId"] == null ? 0 : Convert.ToInt32(ViewState["LId"]);
                // GolferId exists only after a captain picks from drpGolfers; otherwise the round
                // is recorded for the signed-in user.
                object iGolfer = ViewState["GolferId"] ?? Session["UserId"];
                // An existing round can be saved without a league Id, but a new one needs a league
                // from the query string, from LoadLeagueInfo or from the drop-down.
                if (iId == 0 && iLId == 0)
                {
                    lblMessage.Text = "Please select a league.";
                    lblMessage.ForeColor = System.Drawing.Color.Red;
                    lblMessage2.Text = "Please select a league.";
                    lblMessage2.ForeColor = System.Drawing.Color.Red;
                    return;
                }

                // Check boxes are sent as "True" or "False" text. The last parameter is always the
                // signed-in user, even when the round belongs to another golfer.
                cDal.ExecuterWriter(Application["Conn"].ToString(), "SP_InsertUpdate_LeagueGames",
                    cDal.Pramz(iId.ToString(), iLId.ToString(), iGolfer.ToString(), txtCourse.Value.ToString(),
                        txtRondDate.Text.ToString(), txtCourseHCP.Value.ToString(), txtHCPIndex.Value.ToString(),
                        txtBirdies.Value.ToString(), txtStrokes.Value.ToString(), txtPoints.Value.ToString(),
                        chkHNA.Checked.ToString(), chkApp.Checked.ToString(), chkFee.Checked.ToString(),
                        Session["UserId"].ToString()));

                // The form is replaced by the success panel whenever the procedure call returns
                // without an exception; no result is read back.
                dvMain.Visible = false;
                dvMessage.Visible = true;
                lblSuccess.Text = "League game data captured successfully!";
            }
            catch (Exception)
            {
                throw;
            }
        }

        //Validate Fields
        private bool ValidateFields()
        {
            // Course HCP
            if (!string.IsNullOrEmpty(txtCourseHCP.Value))
            {
                // The dot is swapped for a comma before the decimal check, so "12.4" is tested and
                // later saved as "12,4"; the rewritten text stays in the field.
                txtCourseHCP.Value = txtCourseHCP.Value.ToString().Replace(".", ",");
            }
            // Empty input skips the replacement but still goes through IsDecimal, which decides
            // whether a blank handicap passes.
            if (!GenFuncs.IsDecimal(txtCourseHCP.Value))
            {
                // Checks stop at the first failure, in the order course handicap, handicap index,
                // birdies, points, strokes and round date. Each failure writes the same message to
                // both labels.
                lblMessage.Text = "Course Handicap value must be an number.";
                lblMessage.ForeColor = System.Drawing.Color.Red;
                lblMessage2.Text = "Course Handicap value must be an number.";
                lblMessage2.ForeColor = System.Drawing.Color.Red;
                return false;
            }

            //Golfers Handicap
            if (!string.IsNullOrEmpty(txtHCPIndex.Value))
            {
                txtHCPIndex.Value = txtHCPIndex.Value.ToString().Replace(".", ",");
            }
            if (!GenFuncs.IsDecimal(txtHCPIndex.Value))
            {
                lblMessage.Text = "Handicap Index value must be an number.";
                lblMessage.ForeColor = System.Drawing.Color.Red;
                lblMessage2.Text = "Handicap Index value must be an number.";
                lblMessage2.ForeColor = System.Drawing.Color.Red;
                return false;
            }

            //Birdies
            if (!GenFuncs.IsNumber(txtBirdies.Value))
            {
                // IsNumber is applied to birdies, points and strokes with no dot replacement.
                lblMessage.Text = "Birdies value must be an number.";
                lblMessage.ForeColor = System.Drawing.Color.Red;
                lblMessage2.Text = "Birdies value must be an number.";
                lblMessage2.ForeColor = System.Drawing.Color.Red;
                return false;
            }

            //Points
            if (!GenFuncs.IsNumber(txtPoints.Value))
            {
                lblMessage.Text = "Points value must be an number.";
                lblMessage.ForeColor = System.Drawing.Color.Red;
                lblMessage2.Text = "Points value must be an number.";
                lblMessage2.ForeColor = System.Drawing.Color.Red;
                return false;
            }
            
            //Strokes
            if (!GenFuncs.IsNumber(txtStrokes.Value))
            {
                lblMessage.Text = "Strokes value must be an number.";
                lblMessage.ForeColor = System.Drawing.Color.Red;
                lblMessage2.Text = "Strokes value must be an number.";
                lblMessage2.ForeColor = System.Drawing.Color.Red;
                return false;
            }

            //Round date
            if (!GenFuncs.IsValidateDate(txtRondDate.Text))
            {
                lblMessage.Text = "Invalid date entered for round date";
                lblMessage.ForeColor = System.Drawing.Color.Red;
                lblMessage2.Text = "Invalid date entered for round date";
                lblMessage2.ForeColor = System.Drawing.Color.Red;
                return false;
            }

            return true;
        }
        
        protected void drpLeagueName_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Selecting a league sets the league Id used by save, and for a captain it also
            // reloads the golfer list for that league.
            ViewState["LId"] = drpLeagueName.SelectedValue.ToString();
            if (Session["MemberType"].ToString() == "Captain")
            {
                dvGolfers.Visible = true;
                DAL cDal = new DAL();
                cDal.PopulateComboByTable(drpGolfers, "Sp_Select_LeagueGolfers", Application["Conn"].ToString(),
                    cDal.Pramz(ViewState["LId"].ToString()), false, "Name", "Id");
            }
        
        }

        protected void drpGolfers_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // The chosen golfer stays in ViewState until another pick; choosing a different league
            // afterwards leaves it unchanged.
            ViewState["GolferId"] = drpGolfers.SelectedValue;
        }
    }
}
