/*
 * Captures or edits one tournament round for a signed-in user. Arriving with Tid, from
 * TournamentLeaderboard's capture link, sets the tournament and decides who the round is for.
 * Captains and admins pick a golfer from drpGolfer; others see their own name, and
 * ViewState["UserId"] becomes their session Id. Arriving with Id, from TournamentLeaderboard's
 * round links, loads that round into the form. btnSave_OnClick sends Id and Tid (each 0 when
 * absent), the golfer and all fields to Sp_InsertUpdate_TournyRound.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace VELDEVIA
{
    public partial class TournamentRound : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["UserId"] == null)
            {
                Response.Redirect("login.aspx");
            }
            if (!IsPostBack)
            {
                DAL dl = new DAL();
                if (Request.QueryString["Tid"] != null)
                {
                    this.ViewState["Tid"] = GenFuncs.Decrypt(Request.QueryString["Tid"].ToString());

                    // Session["MemberType"] must be set whenever Tid is present; only the exact
                    // strings Captain and Admin get the dropdown.
                    if (Session["MemberType"].ToString() == "Captain" || Session["MemberType"].ToString() == "Admin")
                    {
                        dl.PopulateComboByTable(drpGolfer, "Sp_Select_TGolfers", Application["Conn"].ToString(), dl.Pramz(this.ViewState["Tid"].ToString()), false, "Golfer", "Id");
                        drpGolfer.Visible = true;
                        txtGolferName.Visible = false;
                    }
                    else
                    {
                        drpGolfer.Visible = false;
                        txtGolferName.Visible = true;
                        // Given the session user's Id, the procedure's single value becomes the
                        // name shown.
                        txtGolferName.Value = dl.ExecuteScalar(Application["Conn"].ToString(), "Sp_Select_GolferName_ByName", dl.Pramz(Session["UserId"].ToString()));
                        this.ViewState["UserId"] = Session["UserId"].ToString();

                    }

                }
                if (Request.QueryString["Id"] != null)
                {
                    this.ViewState["Id"] = GenFuncs.Decrypt(Request.QueryString["Id"].ToString());
                    LoadTournamentRound();
                }


            }
        }

        private void LoadTournamentRound()
        {
            try
            {
                DAL dl = new DAL();
                // Zeros for user and tournament plus the round Id make the shared procedure return
                // that one round.
                SqlDataReader dr = dl.OpenReader(Application["Conn"].ToString(), "Sp_SelectMyTournament_Rounds", dl.Pramz("0", "0",this.ViewState["Id"].ToString()));
                if (dr.Read())
                {
                   
                    txtCourse.Value = dr["CourseName"].ToString();
                    txtRondDate.Text = dr["GameDate"].ToString();
                    txtCourseHCP.Value = dr["CourseHCP"].ToString();
                    txtHCPIndex.Value = dr["HCPIndex"].ToString();
                    txtBirdies.Value = dr["Birdies"].ToString();
                    txtStrokes.Value = dr["Strokes"].ToString();
                    txtPoints.Value = dr["Points"].ToString();


                }
                dr.Close();

            }
            catch (Exception ex)
            {

                Response.Write(ex.ToString());
            }
        }

        protected void btnSave_OnClick(object sender, EventArgs e)
        {
            try
            {
                DAL dl = new DAL();
                int Id = this.ViewState["Id"] == null?0:Convert.ToInt32(this.ViewState["Id"]);
                int Tid = this.ViewState["Tid"] == null?0:Convert.ToInt32(this.ViewState["Tid"]);

                // A hidden, unfilled dropdown has SelectedIndex -1, so other members keep their
                // own Id, while a captain's current selection is taken even if the change event
                // did not fire.
                if (drpGolfer.SelectedValue != null && drpGolfer.SelectedIndex != -1)
                {
                    this.ViewState["UserId"] = drpGolfer.SelectedValue.ToString();
                }
                // The golfer falls back to the session user when ViewState holds none, as when the
                // page was opened with only Id; the last argument is the session user doing the
                // capture.
                dl.ExecuterWriter(Application["Conn"].ToString(), "Sp_InsertUpdate_TournyRound",
                    dl.Pramz(Id.ToString(), Tid.ToString(), (this.ViewState["UserId"] ?? Session["UserId"]).ToString(),
                    txtCourse.Value.ToString(), txtRondDate.Text.ToString(), txtCourseHCP.Value.ToString(),
                    txtHCPIndex.Value.ToString(),txtBirdies.Value.ToString(),txtStrokes.Value.ToString(),txtPoints.Value.ToString(),
                    Session["UserId"].ToString()));

                dvMain.Visible = false;

                dvMessage.Visible = true;
                lblSuccess.Text = "Tournament round captured successfully!";
                

            }
            catch (Exception ex)
            {

                throw;
            }
        }

        protected void drpGolfer_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (drpGolfer.SelectedIndex != -1)
            {
                // Keeps the choice in ViewState until btnSave_OnClick reads it.
                this.ViewState["UserId"] = drpGolfer.SelectedValue.ToString();
            }
        }
    }
}
