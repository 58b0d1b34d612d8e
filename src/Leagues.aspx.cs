/*
 * Builds, on first load, one HTML card per active league into SList: logo, name and club, golfer
 * count and a View Log link to Leaderboard.aspx carrying the encrypted league Id and Type=League.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace VELDEVIA
{
    public partial class Leagues : System.Web.UI.Page
    {
        /// <summary>
        /// Concatenated card markup; page fields aren't kept between requests and Page_Load fills
        /// this only on first load, so it is null after a postback or when no league is active.
        /// </summary>
        protected string SList;
        protected void Page_Load(object sender, EventArgs e)
        {
          if (!IsPostBack)
          {
              LoadActiveLeagues();
          }
        }

        /// <summary>
        /// The if reads and formats the first row, and the while loop formats each remaining row
        /// with the same markup, so every returned league gets one card. Example: three rows give
        /// three cards, one from the if block and two from the loop.
        /// </summary>
        private void LoadActiveLeagues()
        {
            try
            {

                DAL dl = new DAL();
                SqlDataReader dr = dl.OpenReader(Application["Conn"].ToString(), "Sp_Select_ActiveLeagues",dl.Pramz());
                if (dr.Read())
                {

                    SList = "<div class=\"col-md-3 col-sm-6 m-b30\">";
                    // The logo value goes into the img src as returned by the procedure.
                    SList = SList + "<div class=\"dlab-box p-a20 border-1 bg-gray\"><div class=\"dlab-thum-bx dlab-img-overlay1 dlab-img-effect zoom\"> <img src = \"" + dr["Logo"].ToString() + "\" alt=\"\">";

                    SList = SList + "<div class=\"overlay-bx\"><div class=\"overlay-icon\"></div>";
                    // Name and ClubName are HTML-encoded before they are inserted.
                    SList = SList + "</div></div><div class=\"dlab-info p-t20 text-center\"><h4 class=\"dlab-title m-t0 text-uppercase\"><a href =\"#\">" + Server.HtmlEncode(dr["Name"].ToString()) + "</a></h4><p>" + Server.HtmlEncode(dr["ClubName"].ToString()) + "</p><h2 class=\"m-b0\">" + dr["Count"].ToString() + " Golfers </h2><a href=\"Leaderboard.aspx?Id=" + GenFuncs.Encrypt(dr["Id"].ToString()) + "&Type=League\" class=\"site-button  m-t15\">View Log</a> </div></div></div>";

                     

                    while (dr.Read())
                    {
                        SList += "<div class=\"col-md-3 col-sm-6 m-b30\">";
                        SList = SList + "<div class=\"dlab-box p-a20 border-1 bg-gray\"><div class=\"dlab-thum-bx dlab-img-overlay1 dlab-img-effect zoom\"> <img src = \"" + dr["Logo"].ToString() + "\" alt=\"\">";

                        SList = SList + "<div class=\"overlay-bx\"><div class=\"overlay-icon\"> </div>";
                        SList = SList + "</div></div><div class=\"dlab-info p-t20 text-center\"><h4 class=\"dlab-title m-t0 text-uppercase\"><a href =\"#\"> " + Server.HtmlEncode(dr["Name"].ToString()) + "</a></h4><p>" + Server.HtmlEncode(dr["ClubName"].ToString()) + "</p><h2 class=\"m-b0\">" + dr["Count"].ToString() + " Golfers </h2><a href=\"Leaderboard.aspx?Id=" + GenFuncs.Encrypt(dr["Id"].ToString()) + "&Type=League\" class=\"site-button  m-t15\">View Log</a> </div></div></div>";

                    }

                }
                dr.Close();
            }
            catch (Exception ex)
            {

                throw;
            }
          }
    }
}
