/*
 * Builds the signed-in golfer's home page lists of clubs, leagues, league rounds and tournaments
 * as HTML strings. Page_Load redirects when there is no session UserId, then runs the four loaders
 * on every request. Each loader reads one stored procedure for the user and writes one numbered
 * link per row, using the shared _inum counter that it resets to 1. Row Ids in the links are
 * encrypted. LoadMyLeagues runs before LoadMyleagueRounds, which checks SMyLeagues.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

namespace VELDEVIA
{
    public class Home : System.Web.UI.Page
    {
        protected string SMyClubs;
        protected string SMyLeagueRounds;
        protected string SMyLeagues;
        protected string SMyTournaments;
        /// <summary>
        /// Shared row counter for all four loaders. Each loader resets it to 1 before numbering, so
        /// every list starts at "1.".
        /// </summary>
        private int _inum = 1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["UserId"] == null)
            {
                Response.Redirect("login.aspx");
            }

            LoadMyClubs();
            LoadMyLeagues();
            LoadMyleagueRounds();
            LoadMyTournaments();
        }

        /// <summary>
        /// Opens ClubMaint.aspx in Read mode for ViewState["ClubId"], which holds the first club
        /// LoadMyClubs returned. Adding "" turns a missing value into an empty string before
        /// encryption.
        /// </summary>
        protected void OnClick(object sender, EventArgs e)
        {
            Response.Redirect("ClubMaint.aspx?From=" + GenFuncs.Encrypt("Read") + "&Id=" + GenFuncs.Encrypt(ViewState["ClubId"] + ""));
        }

        private void LoadMyClubs()
        {
            try
            {
                _inum = 1;
                var dalProcess = new DAL();
                var dr = dalProcess.OpenReader(Application["Conn"].ToString(), "Sp_Select_GolferClubs",
                    dalProcess.Pramz(Session["UserId"].ToString()));
                // The first row is handled outside the loop so the string starts with an
                // assignment instead of an append. With no rows, SMyClubs stays null.
                if (dr.Read())
                {
                    ViewState["ClubId"] = dr["Id"].ToString();
                    // Club links pass From as "Admin" instead of "Read", so ClubMaint opens the
                    // club editable and without the members grid.
                    SMyClubs = "<p><a href=\"ClubMaint.aspx?From=" + GenFuncs.Encrypt("Admin") + "&Id=" +
                               GenFuncs.Encrypt(dr["Id"].ToString()) + "\">" + _inum + ". " +
                               Server.HtmlEncode(dr["ClubName"].ToString()) + "</a></p>";
                    while (dr.Read())
                    {
                        // For example, three clubs render as "1.", "2." and "3.", because the
                        // counter rises before each row after the first.
                        _inum++;
                        SMyClubs += "<p><a href=\"ClubMaint.aspx?From=" + GenFuncs.Encrypt("Admin") + "&Id=" +
                                    GenFuncs.Encrypt(dr["Id"].ToString()) + "\">" + _inum + ". " +
                                    Server.HtmlEncode(dr["ClubName"].ToString()) + "</a></p>";
                    }
                }

                dr.Close();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void LoadMyTournaments()
        {
            try
            {
                _inum = 1;
                var dalProcess = new DAL();
                var dr = dalProcess.OpenReader(Application["Conn"].ToString(), "Sp_Select_ClubTournaments",
                    dalProcess.Pramz(Session["UserId"].ToString()));
                // Follows the same pattern as LoadMyClubs: the first row assigns and later rows
                // append. SMyTournaments stays null when there are no rows.
                if (dr.Read())
                {
                    SMyTournaments = "<p><a href=\"TournamentLeaderBoard.aspx?Id=" + GenFuncs.Encrypt(dr["Id"].ToString()) +
                                     "\">" + _inum + ". " +
                                     Server.HtmlEncode(dr["Name"].ToString()) + "</a></p>";
                    while (dr.Read())
                    {
                        _inum++;
                        SMyTournaments += "<p><a href=\"TournamentLeaderBoard.aspx?Id=" + GenFuncs.Encrypt(dr["Id"].ToString()) +
                                          "\">" + _inum + ". " +
                                          Server.HtmlEncode(dr["Name"].ToString()) + "</a></p>";
                    }
                }

                dr.Close();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void LoadMyLeagues()
        {
            try
            {
                _inum = 1;
                var dalProcess = new DAL();
                var dr = dalProcess.OpenReader(Application["Conn"].ToString(), "Sp_Select_MyLeague",
                    dalProcess.Pramz(Session["UserId"].ToString()));
                if (dr.Read())
                {
                    // Type goes into the query string, so it is URL-encoded, while Name is link
                    // text, so it is HTML-encoded.
                    SMyLeagues = "<p><a href=\"Leaderboard.aspx?Id=" + GenFuncs.Encrypt(dr["Id"].ToString())
                                             + "&Type=" + Server.UrlEncode(dr["Type"].ToString()) + "\">" + _inum + ". " +
                                 Server.HtmlEncode(dr["Name"].ToString()) + "</a></p>";
                    while (dr.Read())
                    {
                        _inum++;
                        SMyLeagues += "<p><a href=\"Leaderboard.aspx?Id=" + GenFuncs.Encrypt(dr["Id"].ToString()) 
                                                                          + "&Type=" + Server.UrlEncode(dr["Type"].ToString()) + "\">" + _inum + ". " +
                                      Server.HtmlEncode(dr["Name"].ToString()) + "</a></p>";
                    }
                }

                dr.Close();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void LoadMyleagueRounds()
        {
            try
            {
                _inum = 1;
                var dalProcess = new DAL();
                var dr = dalProcess.OpenReader(Application["Conn"].ToString(), "Sp_Select_MyLeagueRounds",
                    dalProcess.Pramz(Session["UserId"].ToString()));
                if (dr.Read())
                {
                    // Each round shows as its number, the course name and GameDate2 as a short
                    // date. GameDate2 must convert to a DateTime.
                    SMyLeagueRounds = "<p><a href=\"LeagueRound.aspx?Id=" + GenFuncs.Encrypt(dr["Id"].ToString()) + "\">" + _inum + ". " 
                                      + dr["CourseName"].ToString() + " - ( " + Convert.ToDateTime(dr["GameDate2"]).ToShortDateString() + " ) </a> </p>"; 
                    while (dr.Read())
                    {
                        _inum++;
                        SMyLeagueRounds += "<p><a href=\"LeagueRound.aspx?Id=" + GenFuncs.Encrypt(dr["Id"].ToString()) + "\">" + _inum + ". " 
                                           + dr["CourseName"].ToString() + " - ( " + Convert.ToDateTime(dr["GameDate2"]).ToShortDateString() + " )</a> </p>"; 
                    }

                    // When there are rounds, a Capture New Round link follows the list.
                    SMyLeagueRounds += "</p><p><u><a href=\"LeagueRound.aspx\"> Capture New Round </a></u></p>"; 
                }
                else if (SMyLeagues != null)
                {
                    // With no rounds, the capture link still appears when the user has at least
                    // one league, which is why LoadMyLeagues runs first. With neither,
                    // SMyLeagueRounds stays null.
                    SMyLeagueRounds += "<p><u><a href=\"LeagueRound.aspx\"> Capture New Round </a></u></p>"; 
                }
                dr.Close();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
