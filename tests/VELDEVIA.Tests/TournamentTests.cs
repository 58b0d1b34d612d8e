/*
 * Covers tournament setup by a captain and play by an invited golfer, moving through
 * Tournament.aspx, Admin.aspx, the mailed registration link, TournamentRound.aspx and
 * TournamentLeaderBoard.aspx. NewTournament saves a tournament with fixed dates, a fee and an
 * uploaded logo. It then reads the tournament's Id back from the Admin.aspx list, and the later
 * page addresses are built from that Id. Round opens the round form through the leaderboard's
 * single capture link, so it loads the leaderboard first. A captain's browser then picks the
 * golfer from a drop-down, while a member's form already names the golfer.
 */
using System.Text.RegularExpressions;

namespace VELDEVIA.Tests;

public class TournamentTests
{
    /// <summary>
    /// Eight hex digits from a Guid's "N" form, which has no hyphens, give each test its own club
    /// and tournament names.
    /// </summary>
    static string U() => Guid.NewGuid().ToString("N")[..8];

    // Saves Tournament.aspx as it stands (after an optional inter-club toggle) and returns the tournament's Id from Admin.aspx.
    static async Task<string> NewTournament(Browser b, string name, bool inter = false)
    {
        await b.Get("Tournament.aspx");
        // The toggle's response must show the inter-club button before the save is posted from
        // that page.
        if (inter) Assert.Contains("value=\"Inter Club Tournament\"", await b.Post("ctl00$ContentPlaceHolder1$lnkinter"));
        // The last argument attaches logo.png as the flLogo file upload alongside the text fields.
        await b.Post("btnSave", new() { ["txtName"] = name, ["txtStartDate"] = "2030-03-01", ["txtEndDate"] = "2030-03-03",
            ["txtEntryFee"] = "200", ["PriceMoney"] = "5000" }, new() { ["flLogo"] = ("logo.png", Browser.Png) });
        Assert.Contains("Data saved successfully!", b.Html);
        await b.Get("Admin.aspx");
        // The link's ampersand may appear raw or encoded as &amp;, hence the optional group.
        // Groups[2] holds the Id, and a name with no matching link yields an empty string.
        return Regex.Match(b.Html, "Tournament.aspx\\?From=[^&]*&(amp;)?Id=([^\"]*)\">" + name + "<").Groups[2].Value;
    }

    [Fact]
    public async Task Captain_MakesAndEditsTournaments_ButNotWithoutDates()
    {
        var b = new Browser();
        var club = "Tour " + U();
        await b.NewCaptain(club);
        await b.Get("Tournament.aspx");
        // Only the start date is given, so the save is refused before any tournament exists.
        Assert.Contains("Please enter your start and end date", await b.Post("btnSave", new() { ["txtName"] = "No dates", ["txtStartDate"] = "2030-03-01" }));
        var id = await NewTournament(b, "Open " + club);
        await b.Get("Tournament.aspx?Id=" + id);
        // When editing, the club name shows but is disabled, so it cannot be changed from the
        // form.
        Assert.Contains("value=\"" + club + "\" disabled", b.Html);
        Assert.Contains("value=\"2030-03-01\"", b.Html);
        // The saved logo path is kept so a later save without a new file can be checked to leave
        // it in place.
        var logo = Regex.Match(b.Html, "<img src=\"(images/+Propic/+logo\\d+\\.png)\"").Groups[1].Value;
        Assert.NotEmpty(logo);
        // Only name and end date are posted, and afterwards the start date and logo are checked to
        // be unchanged.
        await b.Post("btnSave", new() { ["txtName"] = "Classic " + club, ["txtEndDate"] = "2030-03-04" });
        Assert.Contains("Data saved successfully!", b.Html);
        await b.Get("Tournament.aspx?Id=" + id);
        Assert.Contains("value=\"Classic " + club + "\"", b.Html);
        Assert.Contains("value=\"2030-03-04\"", b.Html);
        Assert.Contains("<img src=\"" + logo + "\"", b.Html);

        // The inter-club toggle saves the tournament under club 2.
        await b.Get("Tournament.aspx?Id=" + await NewTournament(b, "Inter " + club, true));
        Assert.Contains("value=\"Inter Club\"", b.Html);

        // A captain of two clubs picks one first.
        await b.Get("ClubMaint.aspx?New=1");
        // A second club gives this captain two clubs.
        await b.Post("btnSave", new() { ["txtClubName"] = "Second " + club });
        await b.Get("Tournament.aspx");
        var f = new Dictionary<string, string> { ["txtName"] = "Pick " + club, ["txtStartDate"] = "2030-03-01", ["txtEndDate"] = "2030-03-03" };
        Assert.Contains("Please select your club", await b.Post("btnSave", f));
        // Choosing the club posts back through the drop-down, and the same fields in f are then
        // saved again.
        await b.Post("drpClubName", new() { ["drpClubName"] = Regex.Match(b.Html, "value=\"(\\d+)\">Second ").Groups[1].Value });
        Assert.Contains("Data saved successfully!", await b.Post("btnSave", f));
    }

    [Fact]
    public async Task InvitedGolfer_RegistersFromTheMail_AndPlaysOnTheLeaderboard()
    {
        var cap = new Browser();
        var club = "Tour " + U();
        await cap.NewCaptain(club);
        var id = await NewTournament(cap, "Cup " + club);
        await cap.Get("Tournament.aspx?Id=" + id);
        var email = Browser.NewEmail("golfer");
        await cap.Post("btnInvite", new() { ["txtInviteEmail"] = email });
        Assert.Contains("Invitation sent successfully!", cap.Html);
        // The invitation mails a member registration link, which the golfer opens in a fresh
        // browser.
        var link = Browser.MailedLink(email);
        Assert.StartsWith("memberreg.aspx?Email=", link);
        var m = new Browser();
        await m.Get(link);
        // The registration form already names the tournament the invitation came from.
        Assert.Contains("value=\"Cup " + club + "\"", m.Html);
        await m.Post("btnSave", new() { ["txtFirstName"] = "Gary", ["LastName"] = club, ["txtPassword"] = Browser.Password,
            ["txtCellPhone"] = "0821234567", ["txtHCP"] = "12" });
        Assert.Contains("Member registered successfully!", m.Html);
        await cap.Get("Tournament.aspx?Id=" + id);
        // The captain's view lists the new member by first and last name next to the invited
        // email.
        Assert.Matches("<td>Gary " + club + "</td><td>" + email + "</td>", cap.Html);
        await cap.Post("btnInvite", new() { ["txtInviteEmail"] = email });
        // A second invitation to the same address is refused once the golfer has registered.
        Assert.Contains("Golfer already registered!", cap.Html);

        // Rounds: the captain picks the golfer (Gary, then himself), Gary plays as himself; the leaderboard sums and numbers them.
        await Round(cap, id, "22", "Gary " + club);
        await Round(cap, id, "36", "Cap " + club);
        await Round(m, id, "20", "Gary " + club, false);
        await m.Get("TournamentLeaderBoard.aspx?Id=" + id);
        Assert.Contains("Cup " + club, m.Html);
        Assert.Contains("03/01/2030 - 03/03/2030", m.Html);
        // Each row gives rank, name, round count and point total. Gary scored 22 and 20, so he has
        // 2 rounds and 42, which ranks him above the captain's single round of 36.
        Assert.Equal(new[] { "1. Gary " + club + " 2 42", "2. Cap " + club + " 1 36" }, Regex.Matches(m.Html,
            "<td>(\\d+\\.)</td><td>([^<]*)</td><td>(\\d+)</td><td>(\\d+)</td>").Select(r => $"{r.Groups[1]} {r.Groups[2]} {r.Groups[3]} {r.Groups[4]}"));
        // Posting lnkView answers with a page that no longer carries that link.
        Assert.DoesNotContain("lnkView", await m.Post("ctl00$ContentPlaceHolder1$lnkView"));

        // A round opened by its Id alone is saved again.
        await m.Get("TournamentRound.aspx?Id=" + ClubTests.EncryptedOne);
        // The form is posted as it loaded, with no field changed, and must still save.
        Assert.Contains("Tournament round captured successfully!", await m.Post("btnSave"));
    }

    // Captures a round from the leaderboard's "Capture New Round" link; a captain picks the golfer by name, a member plays as themselves.
    static async Task Round(Browser b, string id, string points, string golfer, bool pick = true)
    {
        await b.Get("TournamentLeaderBoard.aspx?Id=" + id);
        // The leaderboard must offer exactly one capture link, since Single throws otherwise. What
        // it yields is appended after "TournamentRound.aspx?" to open the round form.
        await b.Get("TournamentRound.aspx?" + b.Links("TournamentRound.aspx").Single());
        // A member's form already shows the golfer's name as a field value. A captain instead
        // picks the golfer's option by its visible name.
        if (!pick) Assert.Contains("value=\"" + golfer + "\"", b.Html);
        else await b.Post("drpGolfer", new() { ["drpGolfer"] = Regex.Match(b.Html, "value=\"(\\d+)\">" + golfer + "<").Groups[1].Value });
        await b.Post("btnSave", new() { ["txtCourse"] = "Royal", ["txtRondDate"] = "2030-03-01", ["txtCourseHCP"] = "12",
            ["txtHCPIndex"] = "10.2", ["txtBirdies"] = "1", ["txtStrokes"] = "88", ["txtPoints"] = points });
        Assert.Contains("Tournament round captured successfully!", b.Html);
    }
}
