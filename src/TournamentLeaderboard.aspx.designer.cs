namespace VELDEVIA
{
    public partial class TournamentLeaderboard
    {
        protected global::System.Web.UI.WebControls.LinkButton lnkView;
        protected global::System.Web.UI.WebControls.DataGrid DgLeaderboard;
    }
}
