/*
 * Handles both halves of a password reset. btnSubmit_OnClick emails a link whose query value is
 * the encrypted result of ResetLink. Page_Load decrypts and rebuilds that value on any request
 * that carries it, to decide whether to show the reset form. An accepted link leaves the email in
 * ViewState["Email"], which btnReset_OnClick passes to Sp_ResetPassword with the new password.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Text;

namespace VELDEVIA
{
    public partial class Reset : System.Web.UI.Page
    {
        /// <summary>
        /// Filled by TodaysRounds with one link per league leaderboard.
        /// </summary>
        protected string SRounds;
        protected void Page_Load(object sender, EventArgs e)
        {

            // Runs on every request, postbacks included, whenever the Email query value is
            // present.
            if (Request.QueryString["Email"] != null)
            {
                // The decrypted value splits on '|' into email, expiry ticks and hash, matching
                // what ResetLink joins.
                string[] sLink = GenFuncs.Decrypt(Request.QueryString["Email"].ToString()).Split('|');
                DAL dl = new DAL();
                SqlDataReader dr = dl.OpenReader(Application["Conn"].ToString(), "Sp_CheckEmail", dl.Pramz(sLink[0]));
                // Short-circuit order matters: the part count is checked before sLink[1] is read,
                // the expiry must still lie ahead, the email must exist, and ResetLink over the
                // stored pwd must reproduce all three parts exactly.
                if (sLink.Length == 3 && Convert.ToInt64(sLink[1]) > DateTime.Now.Ticks && dr.Read()
                    && ResetLink(sLink[0], dr["pwd"].ToString(), sLink[1]) == String.Join("|", sLink))
                {
                    ViewState["Email"] = sLink[0];
                    dvReq.Visible = false;
                    dvReset.Visible = true;
                }
                else
                {
                    lblMesasge.Text = "This password reset link has expired ...";
                    lblMesasge.ForeColor = Color.Red;
                }
                dr.Close();
            }
        }

        //The reset link holds the email, its expiry and a hash of the password it replaces: it lapses after a day, or once used
        private static string ResetLink(string sEmail, string sPwd, string sExpiry)
        {
            // Hashes the UTF-8 bytes of pwd, "|" and the expiry ticks with SHA-256 and
            // Base64-encodes the result. Example: email "a@x", pwd "p" and expiry "100" give
            // "a@x|100|" followed by the Base64 of the hash of "p|100".
            byte[] bHash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(sPwd + "|" + sExpiry));
            return sEmail + "|" + sExpiry + "|" + Convert.ToBase64String(bHash);
        }

        protected void btnSubmit_OnClick(object sender, EventArgs e)
        {
            if (Email.Value != "")
            {
                DAL dl = new DAL();
                SqlDataReader dr = dl.OpenReader(Application["Conn"].ToString(), "Sp_CheckEmail", dl.Pramz(Email.Value.ToString()));
                if (dr.Read())
                {
                    Email em = new Email();
                    string SEmail = "Hi There! <br/><br/>";
                    SEmail = SEmail + "You have requested to reset your Social Golf League password. <br/>";
                    SEmail = SEmail + " Please click on the link below to reset your password. <br/><br/>";
                    // The expiry is now plus one day in ticks, and the email is used as typed
                    // without trimming, so Page_Load must receive that same string back.
                    SEmail = SEmail + "<a href=\"https://www.golfleague.example/reset.aspx?Email=" + GenFuncs.Encrypt(ResetLink(Email.Value.ToString(), dr["pwd"].ToString(), DateTime.Now.AddDays(1).Ticks.ToString())) + "\"> Click Here </a>";
                    em.To =  Email.Value.ToString().Trim();
                    em.Subject = "Password Reset";
                    em.SMesssage = SEmail;
                    em.SendEmail();

                    dvReq.Visible = false;
                    dvMessage.Visible = true;
                    lblSuccess.Text = "Password reset link has been sent to your email address...";
                    lblSuccess.ForeColor = Color.LightSkyBlue;

                }
                else
                {
                    lblMesasge.Text = "Email address not found ...";
                    lblMesasge.ForeColor = Color.Red;
                }
                dr.Close();

                // A signed-in user is sent on to Home.aspx after the attempt, whether or not the
                // address was found.
                if (Session["UserId"] != null)
                {
                    Response.Redirect("Home.aspx");
                }

            }
            else
            {
                lblMesasge.Text = "Please enter your email address...";
                lblMesasge.ForeColor = Color.Red;


            }
        }

        /// <summary>
        /// Appends one paragraph link per row of Sp_LeagueLeaderboards to SRounds, each pointing to
        /// Leaderboard.aspx with the encrypted Id and Type=League; with no rows, SRounds stays
        /// null.
        /// </summary>
        private void TodaysRounds()
        {
            try
            {

                DAL dl = new DAL();
                SqlDataReader dr = dl.OpenReader(Application["Conn"].ToString(), "Sp_LeagueLeaderboards", dl.Pramz());
                if (dr.Read())
                {
                    SRounds = "<p><a href=\"Leaderboard.aspx?Id=" + GenFuncs.Encrypt(dr["Id"].ToString()) + "&Type=League\">" + dr["ClubName"].ToString() + "</a> <br/>";
                    while (dr.Read())
                    {
                        SRounds = SRounds + "<p><a href=\"Leaderboard.aspx?Id=" + GenFuncs.Encrypt(dr["Id"].ToString()) + "&Type=League\">" + dr["ClubName"].ToString() + "</a> <br/>";
                    }
                }
                dr.Close();
            }
            catch (Exception)
            {

                throw;
            }
        }

        protected void btnReset_OnClick(object sender, EventArgs e)
        {
            try
            {
                if (password.Value.ToString() == password2.Value.ToString())
                {
                    DAL dl = new DAL();
                    // ViewState["Email"] exists only if Page_Load accepted the link; otherwise
                    // ToString throws here and the catch rethrows.
                    dl.ExecuterWriter(Application["Conn"].ToString(), "Sp_ResetPassword", dl.Pramz(this.ViewState["Email"].ToString(), password.Value.ToString()));
                    dvReset.Visible = false;
                    dvMessage.Visible = true;
                    lblSuccess.Text = "Paasword reset successfully!";
                    lblSuccess.ForeColor = Color.LightSkyBlue;
                }
                else
                {
                    lblMesage2.Text = "Passwords do not match.";
                    lblMesage2.ForeColor = Color.Red;
                    return;
                }
                
            }
            catch (Exception)
            {

                throw;
            }
        }
    }
}
