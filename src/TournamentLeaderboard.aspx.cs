/*
 * Shows a tournament's standings to a signed-in user. On first load, the encrypted Id from the
 * query string is decrypted into ViewState["Id"], and the result of
 * Sp_Select_TournamentLeaderboard is kept as a DataView in Session["dv"]. Each request then
 * reloads the title and dates and builds the capture link to TournamentRound.aspx. It also rebinds
 * DgLeaderboard from that session copy and numbers the rows.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace VELDEVIA
{
    public partial class TournamentLeaderboard : System.Web.UI.Page
    {
        /// <summary>
        /// Name, date range, the user's round links and the capture link are not kept between
        /// requests, which is why Page_Load refills them each time.
        /// </summary>
        protected string STName;
        protected string SDates;
        protected string SMyRounds;
        protected string SCapture;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["UserId"] == null)
            {
                Response.Redirect("login.aspx");
            }
            if (!IsPostBack)
            {
                DAL dl = new DAL();
                if (Request.QueryString["Id"] != null)
                {
                    this.ViewState["Id"] = GenFuncs.Decrypt(Request.QueryString["Id"].ToString());
                }
                // Needs an Id query value on first load, or ViewState["Id"] is null and ToString
                // throws. The result goes to the Session key dv, which LeagueSchedule also uses
                // and clears.
                Session["dv"] = dl.ExecuteDataview(Application["Conn"].ToString(), "Sp_Select_TournamentLeaderboard", dl.Pramz(this.ViewState["Id"].ToString()));

            }

            if (this.ViewState["Id"] != null)
            {
                LoadTournamentInfo();
                // Tid is the query name TournamentRound.aspx reads to tie a new round to this
                // tournament.
                SCapture = "<a href=\"TournamentRound.aspx?Tid=" + GenFuncs.Encrypt(this.ViewState["Id"].ToString()) + "\">Capture New Round</a>";
            }
            FormatGrid();
        }

        /// <summary>
        /// Lists the user's rounds in this tournament as links to TournamentRound.aspx with the
        /// encrypted round Id, which that page loads for editing. The third argument "0" is where
        /// TournamentRound passes a round Id to fetch a single round.
        /// </summary>
        private void LoadMyRounds()
        {
            try
            {

                DAL dl = new DAL();
                SqlDataReader dr = dl.OpenReader(Application["Conn"].ToString(), "Sp_SelectMyTournament_Rounds", dl.Pramz(Session["UserId"].ToString(),this.ViewState["Id"].ToString(),"0"));
                if (dr.Read())
                {
                    SMyRounds = "<p><a href=\"TournamentRound.aspx?Id=" + GenFuncs.Encrypt(dr["Id"].ToString()) + "\">" + dr["CourseName"].ToString() + "</a></p>";
                    while (dr.Read())
                    {
                        SMyRounds += "<p><a href=\"TournamentRound.aspx?Id=" + GenFuncs.Encrypt(dr["Id"].ToString()) + "\">" + dr["CourseName"].ToString() + "</a></p>";
                    }

                }
                dr.Close();
            }
            catch (Exception ex)
            {

                Response.Write(ex.ToString());
            }
        }
        private void LoadTournamentInfo()
        {
            try
            {
                DAL dl = new DAL();
                SqlDataReader dr = dl.OpenReader(Application["Conn"].ToString(), "Sp_Select_TournamentById", dl.Pramz(this.ViewState["Id"].ToString()));
                if (dr.Read())
                {
                    STName = Server.HtmlEncode(dr["Name"].ToString());
                    // Both dates go through Convert.ToDateTime and the current culture's short
                    // date pattern and are joined by " - "; a parse failure is written to the
                    // response.
                    SDates = Convert.ToDateTime(dr["Startdate"].ToString()).ToShortDateString() + " - " + Convert.ToDateTime(dr["Enddate"].ToString()).ToShortDateString();
                }
                dr.Close();

            }
            catch (Exception ex)
            {

                Response.Write(ex.ToString());
            }
        }

        protected void DgLeaderboard_OnItemCommand(object source, DataGridCommandEventArgs e)
        {

        }

        /// <summary>
        /// Clears and re-adds six columns on every call; the first has no data field and gets its
        /// rank text in AdditionalLinking. The page index is restored as in LeagueSchedule, from
        /// Session["Events_dgLeaderboard_Page"], with a missing value read as 0.
        /// </summary>
        private void FormatGrid()
        {
            try
            {
                DAL dl = new DAL();

                DgLeaderboard.AutoGenerateColumns = false;

                DgLeaderboard.Columns.Clear();

                DgLeaderboard.GridLines = GridLines.None;

                DgLeaderboard.Columns.Add(dl.BoundColumnDetails("", "#"));
                DgLeaderboard.Columns.Add(dl.BoundColumnDetails("FullName", "Golfer"));
                DgLeaderboard.Columns.Add(dl.BoundColumnDetails("Played", "Played"));
                DgLeaderboard.Columns.Add(dl.BoundColumnDetails("Points", "Points"));
                DgLeaderboard.Columns.Add(dl.BoundColumnDetails("Strokes", "Strokes"));
                DgLeaderboard.Columns.Add(dl.BoundColumnDetails("Birdies", "Birdies"));


                DgLeaderboard.DataSource = Session["dv"];
                DgLeaderboard.DataBind();

                if (Session["Events_dgLeaderboard_Page"] != null || DgLeaderboard.PageCount > 0)
                {
                    if (Convert.ToInt32(Session["Events_dgLeaderboard_Page"]) <= (DgLeaderboard.PageCount - 1))
                    {
                        DgLeaderboard.CurrentPageIndex = Convert.ToInt32(Session["Events_dgLeaderboard_Page"]);
                        DgLeaderboard.DataBind();
                    }
                }

                AdditionalLinking();
            }
            catch (Exception)
            {

                throw;
            }

        }

        private void AdditionalLinking()
        {
            try
            {
                int Count = 1;
                foreach (TableRow dr in DgLeaderboard.Items)
                {
                    // Ranks follow the order of the grid's rows as bound, so three rows become
                    // "1.", "2." and "3.".
                    dr.Cells[0].Text = Convert.ToString(Count++) + ".";
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        protected void OnClick(object sender, EventArgs e)
        {
            // Visible is kept in view state, so lnkView stays hidden on later postbacks of this
            // page.
            lnkView.Visible = false;
        }
    }
}
