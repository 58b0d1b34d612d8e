/*
 * Handles sign-in and the links out of the login page. btnSubmit_OnClick looks up the email and
 * password through Sp_Login, copies the account row into Session, and redirects to Home.aspx. The
 * other buttons redirect to club registration and password reset, and TodaysRounds builds
 * leaderboard link HTML into SRounds.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data.SqlClient;
using System.Drawing;

namespace VELDEVIA
{
    public partial class login : System.Web.UI.Page
    {
        protected string SRounds;
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void btnSubmit_OnClick(object sender, EventArgs e)
        {
            // The database is queried only when both fields are non-empty.
            if (this.Email.Value != "" && this.Password.Value != "")
            {
                DAL oDAL = new DAL();

                SqlDataReader drSqlDataReader = oDAL.OpenReader(Application["Conn"].ToString(), "Sp_Login", oDAL.Pramz(this.Email.Value.ToString(), this.Password.Value.ToString()));

                if (drSqlDataReader.Read())
                {
                    // These Session keys match the ones MemberReg sets after a registration;
                    // MemberReg and the master page read UserId and MemberType.
                    Session["UserId"] = drSqlDataReader["Id"].ToString();
                    Session["FullName"] = drSqlDataReader["FirstName"].ToString() + " " + drSqlDataReader["LastName"].ToString();
                    Session["Gender"] = drSqlDataReader["Gender"].ToString();
                    Session["Email"] = drSqlDataReader["Email"].ToString();
                    Session["Contact"] = drSqlDataReader["Contact"].ToString();
                    Session["ExpDate"] = drSqlDataReader["ExpDate"].ToString();
                    Session["Propic"] = drSqlDataReader["ProPic"].ToString();
                    Session["MemberType"] = drSqlDataReader["MemberTypeName"].ToString();
                }
                else
                {
                    lblMesasge.Text = "User not found...";
                    lblMesasge.ForeColor = System.Drawing.Color.Red;
                }

                drSqlDataReader.Close();

               
                // The redirect happens only after the reader is closed, and only when Session
                // holds a user id.
                if (Session["UserId"] != null)
                {
                    Response.Redirect("Home.aspx");
                }

            }
            else
            {
                lblMesasge.Text = "Please enter both your email address and password...";
                lblMesasge.ForeColor = System.Drawing.Color.Red;
            }
        }

        /// <summary>
        /// The first Read starts SRounds with row one, and the loop appends each remaining row as
        /// another link. With no rows, SRounds stays null.
        /// </summary>
        private void TodaysRounds()
        {
            try
            {
                DAL oDAL = new DAL();
                SqlDataReader drSqlDataReader = oDAL.OpenReader(Application["Conn"].ToString(), "Sp_LeagueLeaderboards", oDAL.Pramz());
                if (drSqlDataReader.Read())
                {
                    // The Id is encrypted with GenFuncs.Encrypt, so the target page can decrypt it
                    // from the query string.
                    SRounds = "<p><a href=\"Leaderboard.aspx?Id=" + GenFuncs.Encrypt(drSqlDataReader["Id"].ToString()) + "&Type=League\">" + drSqlDataReader["ClubName"].ToString() + "</a> <br/>";
                    while (drSqlDataReader.Read())
                    {
                        SRounds += "<p><a href=\"Leaderboard.aspx?Id=" + GenFuncs.Encrypt(drSqlDataReader["Id"].ToString()) + "&Type=League\">" + drSqlDataReader["ClubName"].ToString() + "</a> <br/>";
                    }
                }

                drSqlDataReader.Close();

            }
            catch (Exception)
            {
                throw;
            }

        }

        protected void btnClub_OnClick(object sender, EventArgs e)
        {
            // The New=1 and NewClub=1 parameters send the visitor to ClubMaint.aspx to register a
            // new club.
            Response.Redirect("ClubMaint.aspx?New=1&NewClub=1");

        }

        protected void OnClick(object sender, EventArgs e)
        {
            Response.Redirect("Reset.aspx");
        }
}
}
