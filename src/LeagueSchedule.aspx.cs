/*
 * Lets a signed-in golfer schedule league rounds and browse the rounds already scheduled for each
 * league. Picking a league in drpLeagues stores a DataView in Session["dv"] and the league in
 * ViewState["LId"]. FormatGrid rebuilds DgRounds from that session copy on every request, so the
 * buttons it adds exist when postback events are raised. The Edit icon loads a round into the form
 * through ScheduleInfo, which sets ViewState["Id"]. btnSave_OnClick then sends that Id (0 for a
 * new round) and ViewState["LId"] to Sp_InsertUpdate_ScheduledRound, while the course link moves
 * on to SRoundList.aspx with the encrypted round Id.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace VELDEVIA
{ 
    public partial class LeagueSchedule : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect ends the request here, so nothing after it runs for a visitor
            // without a session user.
            if (Session["UserId"] == null)
            {
                Response.Redirect("login.aspx");
            }
             if (!IsPostBack)
             {
                 DAL dl = new DAL();
                 // TournamentLeaderboard fills this same Session key; clearing it on first load
                 // keeps that page's data out of this grid until a league is picked.
                 Session["dv"] = null;
                 if(Request.QueryString["LId"] !=null)
                 {
                     // A league passed in the query string survives only if LoadLeagueInfo below
                     // doesn't replace it: a golfer with exactly one league gets that league's Id
                     // instead.
                     this.ViewState["LId"] = GenFuncs.Decrypt(Request.QueryString["LId"].ToString());
                 }

                 LoadLeagueInfo();
                 // drpLeagues is filled by the same procedure as LoadLeagueInfo; its Id values
                 // become ViewState["LId"] and the filter for the grid in
                 // drpLeagues_OnSelectedIndexChanged.
                 dl.PopulateComboByTable(drpLeagues, "Sp_Select_Golfer_Leagues", Application["Conn"].ToString(), dl.Pramz(Session["UserId"].ToString()), false, "Name","Id");


             }
            // Runs on postbacks too: the grid's columns and the LinkButton and ImageButton
            // controls are created in code and are not kept between requests, so they must be
            // rebuilt before DgRounds_OnItemCommand can be raised.
            if (Session["dv"] != null)
            {
                FormatGrid();
               
            }
        }

        /// <summary>
        /// Columns are cleared first so repeated calls don't stack duplicates. Column 0 holds the
        /// round Id that DgRounds_OnItemCommand reads, and column 3 has no data field and only
        /// hosts the edit icon.
        /// </summary>
        private void FormatGrid()
        {
            try
            {
                DAL dl = new DAL();

                DgRounds.AutoGenerateColumns = false;

                DgRounds.Columns.Clear();

                DgRounds.GridLines = GridLines.None;

                DgRounds.Columns.Add(dl.BoundColumnDetails("Id", "Id"));
                DgRounds.Columns.Add(dl.BoundColumnDetails("CourseName", "Course"));
                DgRounds.Columns.Add(dl.BoundColumnDetails("GameDate", "Date"));
                DgRounds.Columns.Add(dl.BoundColumnDetails("", "Edit"));


                DgRounds.Columns[0].Visible = false;
                DgRounds.DataSource = Session["dv"];
                DgRounds.DataBind();

                // Restores a page index kept in session, and a missing value converts to 0.
                // Example: a stored 3 with PageCount 2 fails 3 <= 1 and the grid stays as bound,
                // while a stored 1 with PageCount 2 moves to the second page and binds again.
                if (Session["Events_DgRounds_Page"] != null || DgRounds.PageCount > 0)
                {
                    if (Convert.ToInt32(Session["Events_DgRounds_Page"]) <= (DgRounds.PageCount - 1))
                    {
                        DgRounds.CurrentPageIndex = Convert.ToInt32(Session["Events_DgRounds_Page"]);
                        DgRounds.DataBind();
                    }
                }

                AdditionalLinking();
            }
            catch (Exception ex)
            {
                throw;
            }

        }

        private void AdditionalLinking()
        {
            try
            {
                // Runs after the last bind, since FormatGrid calls it last. Each row gets a
                // LinkButton with the course text (command Lnk) in cell 1 and an edit ImageButton
                // (command View) in cell 3, and both commands arrive at DgRounds_OnItemCommand.
                foreach (TableRow dr in DgRounds.Items)
                {

                    ImageButton btnUpdate1 = new ImageButton();
                    LinkButton btnLink = new LinkButton();
                    btnLink.Text = dr.Cells[1].Text;
                    btnLink.CommandName = "Lnk";

                    
                    btnUpdate1.ImageUrl = "images/icon/edit.jpg";
                    btnUpdate1.Width = 15;
                    btnUpdate1.Height = 15;
                    btnUpdate1.CommandName = "View";
                    dr.Cells[1].Controls.Add(btnLink);
                    dr.Cells[3].Controls.Add(btnUpdate1);
                    
                    // GameDate is shown in the current culture's short date form; the cell text
                    // must parse with Convert.ToDateTime, or the exception is rethrown to
                    // FormatGrid.
                    dr.Cells[2].Text = Convert.ToDateTime(dr.Cells[2].Text).ToShortDateString();
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Loads one scheduled round into the form for editing. Storing its Id in ViewState["Id"]
        /// makes the next btnSave_OnClick send that Id instead of 0. The league dropdown is set
        /// from ViewState["LId"], which drpLeagues_OnSelectedIndexChanged stored when the grid was
        /// filled.
        /// </summary>
        private void ScheduleInfo(string sId)
        {
            try
            {
                DAL dl = new DAL();
                SqlDataReader dr = dl.OpenReader(Application["Conn"].ToString(), "Sp_Select_ScheduleRound", dl.Pramz(sId));
                if (dr.Read())
                {
                    this.ViewState["Id"] = dr["Id"].ToString();
                    txtCourse.Value = dr["CourseName"].ToString();
                    txtRondDate.Text = dr["GameDate"].ToString();
                    txtFee.Value = dr["LeagueFee"].ToString();
                    drpLeagueName.SelectedValue = this.ViewState["LId"].ToString();

                }
                dr.Close();
            }
            catch (Exception ex)
            {
                Response.Write(ex.ToString());
            }
        }
        /// <summary>
        /// Only the first row of Sp_Select_Golfer_Leagues is read. When its No column is "1", that
        /// single league is shown read-only and its Id becomes ViewState["LId"]. Otherwise the
        /// dropdown is filled so the user chooses, and drpLeagueName_OnSelectedIndexChanged sets
        /// LId. With no rows, neither branch runs.
        /// </summary>
        private void LoadLeagueInfo()
        {
            try
            {
                DAL dl = new DAL();
                SqlDataReader dr = dl.OpenReader(Application["Conn"].ToString(), "Sp_Select_Golfer_Leagues", dl.Pramz(Session["UserId"].ToString()));
                if (dr.Read())
                {
                    if (dr["No"].ToString() == "1")
                    {

                        txtLeagueName.Value = dr["Name"].ToString();
                        txtLeagueName.Attributes.Add("disabled", "disabled");

                        this.ViewState["LId"] = dr["Id"].ToString();
                        drpLeagueName.Visible = false;
                    }
                    else
                    {
                        txtLeagueName.Visible = false;
                        drpLeagueName.Visible = true;
                        dl.PopulateComboByTable(drpLeagueName, "Sp_Select_Golfer_Leagues", Application["Conn"].ToString(), dl.Pramz(Session["UserId"].ToString()), false, "Name", "Id");
                    }
                 }
                dr.Close();


            }
            catch (Exception ex)
            {
                Response.Write(ex.ToString());
            }
        }
        /// <summary>
        /// Reads the round whose Id is already in ViewState["Id"] and shows its league name, course
        /// and date, making the league text box visible again.
        /// </summary>
        private void LoadLeagueRound()
        {
            try
            {
                DAL dl = new DAL();
                SqlDataReader dr = dl.OpenReader(Application["Conn"].ToString(), "Sp_Select_LeagueRoundById", dl.Pramz(this.ViewState["Id"].ToString()));
                if (dr.Read())
                {
                    txtLeagueName.Value = dr["Name"].ToString();
                    txtLeagueName.Attributes.Add("disbaled", "disbaled");
                    txtCourse.Value = dr["CourseName"].ToString();
                    txtRondDate.Text = dr["GameDate"].ToString();
                    txtLeagueName.Visible = true;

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
                // ValidateFields has already written its message to both labels when it returns
                // false.
                if (ValidateFields() == false) return;

                DAL dl = new DAL();
                // Id stays 0 unless ScheduleInfo loaded a round; LId comes from the query string,
                // LoadLeagueInfo or either dropdown.
                int Id = this.ViewState["Id"] == null ? 0 : Convert.ToInt32(this.ViewState["Id"]);
                int LeagueId = this.ViewState["LId"] == null ? 0 : Convert.ToInt32(this.ViewState["LId"]);
                // Only the case where both are 0 is refused, so an existing round with LId 0 still
                // goes through.
                if (Id == 0 && LeagueId == 0)
                {
                    lblMessage.Text = "Please select a league.";
                    lblMessage.ForeColor = System.Drawing.Color.Red;
                    lblMessage2.Text = "Please select a league.";
                    lblMessage2.ForeColor = System.Drawing.Color.Red;
                    return;
                }
                // Parameters in procedure order: round Id, league Id, course, the date text as
                // typed, fee and the acting user.
                dl.ExecuterWriter(Application["Conn"].ToString(), "Sp_InsertUpdate_ScheduledRound", dl.Pramz(Id.ToString(), LeagueId.ToString(),
                    txtCourse.Value.ToString(), txtRondDate.Text.ToString(),
                    txtFee.Value.ToString(),Session["UserId"].ToString()));

                // Swaps the form for the confirmation block.
                dvMain.Visible = false;
                dvMessage.Visible = true;
                lblSuccess.Text = "League game scheduled successfully!";


            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Checks course, then fee, then date, and reports only the first failure, in both message
        /// labels. Course and fee only have to be non-empty, so whitespace passes; the date has to
        /// satisfy GenFuncs.IsValidateDate.
        /// </summary>
        private bool ValidateFields()
        {
            if (txtCourse.Value.ToString() == "")
            {
                lblMessage.Text = "Please enter course name.";
                lblMessage.ForeColor = System.Drawing.Color.Red;
                lblMessage2.Text = "Please enter course name.";
                lblMessage2.ForeColor = System.Drawing.Color.Red;
                return false;
            }
            if (txtFee.Value.ToString() == "")
            {
                lblMessage.Text = "Please enter league fee.";
                lblMessage.ForeColor = System.Drawing.Color.Red;
                lblMessage2.Text = "Please enter league fee.";
                lblMessage2.ForeColor = System.Drawing.Color.Red;
                return false;
            }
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

        protected void DgRounds_OnItemCommand(object source, DataGridCommandEventArgs e)
        {
            string Com = e.CommandName;
            if (Com == "View")
            {
                // Cells[0] is the hidden Id column that FormatGrid adds first.
                ScheduleInfo(e.Item.Cells[0].Text);
                return;
            }
            if (Com == "Lnk")
            {
                // The Id is encrypted with GenFuncs, the same way this page's own LId arrives.
                Response.Redirect("SRoundList.aspx?Id=" + GenFuncs.Encrypt(e.Item.Cells[0].Text));
                return;
            }


        }

        protected void drpLeagueName_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 means the list has no selection, as when it is empty; the chosen league is what
            // btnSave_OnClick sends.
            if (drpLeagueName.SelectedIndex != -1)
                this.ViewState["LId"] = drpLeagueName.SelectedValue.ToString();
        }

        protected void drpLeagues_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            DAL dl = new DAL();
            if (drpLeagues.SelectedIndex > -1)
            {
                // Stores the user's rounds for the chosen league in Session["dv"], so later
                // postbacks rebuild the same grid in Page_Load without querying again.
                Session["dv"] = dl.ExecuteDataview(Application["Conn"].ToString(), "Sp_Select_Leagues", dl.Pramz(Session["UserId"].ToString(), drpLeagues.SelectedValue));
                this.ViewState["LId"] = drpLeagues.SelectedValue.ToString();
                FormatGrid();
            }
        }
    }
}
