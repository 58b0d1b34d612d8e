// Stand-in for AjaxControlToolkit's CalendarExtender (stub, not part of VELDEVIA): the toolkit is not
// served by NuGet. It holds only what the pages set and draws no calendar: the date stays a plain text box.
namespace AjaxControlToolkit
{
    /// <summary>
    /// Renders nothing here, unlike the toolkit, which attaches a popup calendar.
    /// </summary>
    public class CalendarExtender : System.Web.UI.Control
    {
        public string TargetControlID { get; set; }
    }
}
