/*
 * Builds three HTML link lists for the signed-in user: clubs, tournaments and leagues. Each list
 * comes from a stored procedure called with the session's UserId. Page_Load sends visitors without
 * a UserId to the login page, then fills the three protected strings in turn. Each loader creates
 * a DAL, reads the rows and concatenates one paragraph link per row. Record ids and origin markers
 * go into the query strings through GenFuncs.Encrypt, and display names go through
 * Server.HtmlEncode. A button handler moves to the league schedule page.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace VELDEVIA
{
    public partial class Admin : System.Web.UI.Page
    {
        /// <summary>
        /// Hold the finished markup for the page. Each stays null when its procedure returns no
        /// rows, and a null renders as nothing.
        /// </summary>
        protected String SMyClubs, SMyTournaments, SMyLeagues;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["UserId"] == null)
            {
                // Response.Redirect with one argument ends the response, so the three loaders
                // below run only when a UserId is in session.
                Response.Redirect("login.aspx");
            }

            LoadMyClubs();
            LoadTournaments();
            LoadMyLeagues();
        }
        private void LoadMyClubs()
        {
            try
            {
                var dal = new DAL();
                // Application["Conn"] holds the configured connection-string settings object, and
                // ToString() yields the connection string itself.
                var sqlD = dal.OpenReader(Application["Conn"].ToString(), "Sp_Select_GolferClubs", dal.Pramz(Session["UserId"].ToString()));

                if (sqlD.Read())
                {
                    // The Base64 output of Encrypt can contain '+', which a query string reads
                    // back as a space; GenFuncs.Decrypt turns spaces back into '+' before
                    // decoding. Example: "Read" is 8 UTF-16 bytes, which AES pads to 16, giving 24
                    // Base64 characters.
                    SMyClubs = "<p><a href=\"ClubMaint.aspx?From=" + GenFuncs.Encrypt("Read") + "&Id=" + GenFuncs.Encrypt(sqlD["Id"].ToString()) +
                               "\">" + Server.HtmlEncode(sqlD["ClubName"].ToString()) + "</a></p>";
                    while (sqlD.Read())
                    {
                        SMyClubs = SMyClubs + "<p><a href=\"ClubMaint.aspx?From="
                                            + GenFuncs.Encrypt("Read") + "&Id=" + GenFuncs.Encrypt(sqlD["Id"].ToString())
                                            + "\">" + Server.HtmlEncode(sqlD["ClubName"].ToString()) + "</a></p>";
                    }
                }

                sqlD.Close();

            }
            catch (Exception ex)
            {
                throw;
            }
        }

        private void LoadMyLeagues()
        {
            try
            {
                var dal = new DAL();
                var sdr = dal.OpenReader(Application["Conn"].ToString(), "Sp_Select_GolferLeagues", dal.Pramz(Session["UserId"].ToString()));

                if (sdr.Read())
                {
                    SMyLeagues = "<p><a href=\"LeagueMaint.aspx?Id=" + GenFuncs.Encrypt(sdr["Id"].ToString()) +
                               "\">" + Server.HtmlEncode(sdr["Name"].ToString()) + "</a></p>";
                    while (sdr.Read())
                    {
                        SMyLeagues = SMyLeagues + "<p><a href=\"LeagueMaint.aspx?Id="
                                                + GenFuncs.Encrypt(sdr["Id"].ToString()) + "\">" + Server.HtmlEncode(sdr["Name"].ToString()) + "</a></p>";
                    }
                }

                sdr.Close();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        private void LoadTournaments()
        {
            try
            {
                var dal = new DAL();
                var sqlD = dal.OpenReader(Application["Conn"].ToString(), "Sp_Select_ClubTournaments", dal.Pramz(Session["UserId"].ToString()));

                if (sqlD.Read())
                {
                    // Tournament links carry the encrypted marker "Admin" as From. Club links
                    // carry "Read", and league links carry no From value at all.
                    SMyTournaments = "<p><a href=\"Tournament.aspx?From=" + GenFuncs.Encrypt("Admin") +
                                     "&Id=" + GenFuncs.Encrypt(sqlD["Id"].ToString()) + "\">" + Server.HtmlEncode(sqlD["Name"].ToString()) +
                                     "</a></p>";
                    while (sqlD.Read())
                    {
                        SMyTournaments = SMyTournaments + "<p><a href=\"Tournament.aspx?From=" + GenFuncs.Encrypt("Admin")
                                                + "&Id=" + GenFuncs.Encrypt(sqlD["Id"].ToString()) +
                                         "\">" + Server.HtmlEncode(sqlD["Name"].ToString()) + "</a></p>";
                    }
                }

                sqlD.Close();

            }
            catch (Exception ex)
            {
                throw;
            }
        }

        protected void OnClick(Object sender, EventArgs e)
        {
            Response.Redirect("LeagueSchedule.aspx");
        }
    }
}
