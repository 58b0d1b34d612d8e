/*
 * Drives the site through Browser to check leagues: creating and editing a league, capturing
 * rounds, and leaderboard ranking with ties. Each test builds its own club, captain and league
 * with NewLeague, so names are unique through U(). Member adds golfers to that club as the captain
 * and returns a browser logged in as the new golfer. Round and Board are the shared steps for
 * saving a round and reading the ranked rows back.
 */
using System.Net;
using System.Text.RegularExpressions;

namespace VELDEVIA.Tests;

public class LeagueTests
{
    /// <summary>
    /// Takes the first eight hex digits of a new GUID. This keeps names short while making clashes
    /// between runs unlikely.
    /// </summary>
    static string U() => Guid.NewGuid().ToString("N")[..8];

    // A club, its captain (logged in on Cap) and a league with a logo made through LeagueMaint.aspx.
    class League { public Browser Cap = new(); public string CapEmail, Club = "Club " + U(), Name = "League " + U(), Id, ClubId; }

    static async Task<League> NewLeague()
    {
        var l = new League();
        l.CapEmail = await l.Cap.NewCaptain(l.Club);
        await l.Cap.Get("Home.aspx");
        // Home's club link holds an encoded "&amp;" or a plain "&" before Id, so "amp;" is
        // optional. Group 2 is the encrypted club id.
        l.ClubId = Regex.Match(l.Cap.Html, "ClubMaint.aspx\\?From=[^&]*&(amp;)?Id=([^\"]*)").Groups[2].Value;
        await l.Cap.Get("LeagueMaint.aspx");
        // The season runs from 2024 through 2030, so the round date used by Fields (2024-03-05)
        // falls inside it.
        await l.Cap.Post("btnSave", new() { ["txtName"] = l.Name, ["txtStartDate"] = "2024-01-01", ["txtEndDate"] = "2030-12-31",
            ["txtMinRounds"] = "3", ["txtRoundFee"] = "50" }, new() { ["flLogo"] = ("logo.png", Browser.Png) });
        Assert.Contains("League saved successfully!", l.Cap.Html);
        await l.Cap.Get("Leagues.aspx");
        // The lazy match takes the first Leaderboard link after this league's name, and its Id
        // value is the league's encrypted id.
        l.Id = Regex.Match(l.Cap.Html, Regex.Escape(l.Name) + ".*?Leaderboard.aspx\\?Id=([^&]*)&", RegexOptions.Singleline).Groups[1].Value;
        return l;
    }

    // A member of the league's club added by the captain (MemberReg.aspx?AddNew=Yes); the browser is then logged in as the member.
    static async Task<Browser> Member(League l, string first)
    {
        var b = new Browser();
        await b.Login(l.CapEmail, Browser.Password);
        await b.Get("MemberReg.aspx?AddNew=Yes&ClubId=" + l.ClubId);
        // Using the club name as the last name keeps golfer names unique across tests, so "Cid " +
        // club picks out one option.
        await b.Post("btnSave", new() { ["txtFirstName"] = first, ["LastName"] = l.Club, ["txtEmail"] = Browser.NewEmail("m"),
            ["txtPassword"] = Browser.Password, ["txtCellPhone"] = "0821234567", ["txtHCP"] = "10" });
        Assert.Contains("Member registered successfully!", b.Html);
        return b;
    }

    static Dictionary<string, string> Fields(string points) => new() { ["txtCourse"] = "Royal", ["txtRondDate"] = "2024-03-05",
        ["txtCourseHCP"] = "12.5", ["txtHCPIndex"] = "10.2", ["txtBirdies"] = "2", ["txtStrokes"] = "85", ["txtPoints"] = points };

    // Captures a round on LeagueRound.aspx?LId=; a captain may pick the golfer by name first.
    static async Task Round(Browser b, string lid, string points, string golfer = null)
    {
        await b.Get("LeagueRound.aspx?LId=" + lid);
        if (golfer != null)
            await b.Post("drpGolfers", new() { ["drpGolfers"] = Regex.Match(b.Html, "value=\"(\\d+)\">" + golfer + "<").Groups[1].Value });
        await b.Post("btnSave", Fields(points));
        Assert.Contains("League game data captured successfully!", b.Html);
    }

    // The leaderboard's rows as "rank first-name points", and the links of the golfers' names (path and query).
    static async Task<(string[], string[])> Board(Browser b, string lid)
    {
        await b.Get("Leaderboard.aspx?Id=" + lid + "&Type=League");
        // Each row gives a rank that may carry a T prefix, an absolute name link with its host
        // dropped, the first word of the name, a skipped number column and the points.
        var rows = Regex.Matches(b.Html, "<td>(T?\\d+\\.)</td><td><a href=\"http://[^/]*/([^\"]*)\">(\\w+)[^<]*</a></td><td>\\d+</td><td>(\\d+)</td>");
        return (rows.Select(m => $"{m.Groups[1]} {m.Groups[3]} {m.Groups[4]}").ToArray(),
            rows.Select(m => WebUtility.HtmlDecode(m.Groups[2].Value)).ToArray());
    }

    [Fact]
    public async Task LeaguesListsTheLeagueWithLogoClubAndGolfers()
    {
        var l = await NewLeague();
        await Round(l.Cap, l.Id, "30");
        await l.Cap.Get("Leagues.aspx");
        // The tempered pattern ties the league's name to the nearest logo src before it. "1
        // Golfers" counts the captain, who has the single round.
        var card = Regex.Match(l.Cap.Html, "src = \"([^\"]+)\"(?:(?!src = ).)*?" + l.Name + "</a></h4><p>" + l.Club +
            "</p><h2 class=\"m-b0\">1 Golfers </h2><a href=\"Leaderboard.aspx\\?Id=" + Regex.Escape(l.Id) + "&Type=League\"", RegexOptions.Singleline);
        Assert.True(card.Success, l.Cap.Html);
        // Fetching the logo makes Take assert that the uploaded file is served.
        await l.Cap.Get(card.Groups[1].Value);
        await l.Cap.Get("Home.aspx");
        Assert.Contains(l.Name, l.Cap.Html);
    }

    [Fact]
    public async Task LeagueMaintEditsTheLeagueAndShowsARefusalInRed()
    {
        var l = await NewLeague();
        await l.Cap.Get("LeagueMaint.aspx?Id=" + l.Id);
        Assert.Contains("value=\"2030-12-31\"", l.Cap.Html);
        Assert.Contains("LeagueRound.aspx?Lid=" + l.Id + "\"> Capture New Round", l.Cap.Html);
        // An end date before the 2024-01-01 start must be refused, and the message must be shown
        // in red.
        await l.Cap.Post("btnSave", new() { ["txtEndDate"] = "2023-12-31" });
        Assert.Contains("color:Red;\">The end date cannot be before the start date.", l.Cap.Html);
        await l.Cap.Post("btnSave", new() { ["txtName"] = l.Name + "B", ["txtEndDate"] = "2031-01-31" });
        Assert.Contains("League updated successfully!", l.Cap.Html);
        await l.Cap.Get("LeagueMaint.aspx?Id=" + l.Id);
        Assert.Contains("value=\"" + l.Name + "B\"", l.Cap.Html);
        Assert.Contains("value=\"2031-01-31\"", l.Cap.Html);
    }

    [Fact]
    public async Task GolferCapturesARoundInTheirLeagueAndEditsIt()
    {
        var l = await NewLeague();
        var a = await Member(l, "Ann");
        await a.Get("LeagueRound.aspx");
        // With only one league in the club, the league box is prefilled and disabled.
        Assert.Contains("value=\"" + l.Name + "\" disabled", a.Html);
        await a.Post("btnSave", Fields("36"));
        Assert.Contains("League game data captured successfully!", a.Html);
        await a.Get("Home.aspx");
        // Home holds exactly one LeagueRound link, the round just saved, and opening it loads the
        // round for editing.
        await a.Get("LeagueRound.aspx?" + a.Links("LeagueRound.aspx").Single());
        Assert.Contains("value=\"Royal\"", a.Html);
        Assert.Contains("value=\"2024-03-05\"", a.Html);
        await a.Post("btnSave", new() { ["txtPoints"] = "33" });
        Assert.Contains("League game data captured successfully!", a.Html);
        // The edit replaces the round instead of adding one, so Ann has a single row with 33
        // points.
        Assert.Equal(new[] { "1. Ann 33" }, (await Board(a, l.Id)).Item1);
    }

    [Fact]
    public async Task LeaderboardMarksTiesAndSkipsTheNextRank()
    {
        var l = await NewLeague();
        await Round(await Member(l, "Ann"), l.Id, "36");
        await Round(await Member(l, "Bob"), l.Id, "30");
        await Member(l, "Cid");
        await Round(l.Cap, l.Id, "30", "Cid " + l.Club);
        await Round(l.Cap, l.Id, "20");
        // Ann's 36 is first. Bob and Cid both have 30, so the second of the pair shows as T2. Rank
        // 3 is skipped, which puts the captain's 20 at 4.
        Assert.Equal(new[] { "1. Ann 36", "2. Bob 30", "T2. Cid 30", "4. Cap 20" }, (await Board(l.Cap, l.Id)).Item1);
    }

    [Fact]
    public async Task CaptainDeletesAGolfersRoundFromTheLeaderboardLink()
    {
        var l = await NewLeague();
        var a = await Member(l, "Ann");
        await Round(a, l.Id, "36");
        await Round(a, l.Id, "30");
        // Ann is the only golfer on the board, so her name link opens her rounds.
        await l.Cap.Get((await Board(l.Cap, l.Id)).Item2.Single());
        Assert.Equal(2, Regex.Matches(l.Cap.Html, "<td>Royal</td>").Count);
        await new Browser().Get(l.Cap.Url.PathAndQuery); // a logged-out visitor may look too
        await l.Cap.Get("Home.aspx"); // the captain is still himself
        Assert.Contains(l.Club, l.Cap.Html);
        await l.Cap.Get((await Board(l.Cap, l.Id)).Item2.Single());
        // The rounds page is not expected to show the date in the yyyy-MM-dd form in which it was
        // entered.
        Assert.DoesNotContain("2024-03-05", l.Cap.Html);
        // Clicks the first image button on the rounds page, which removes one of Ann's two rounds.
        await l.Cap.Post(Regex.Match(l.Cap.Html, "type=\"image\" name=\"([^\"]*)\"").Groups[1].Value);
        Assert.Single(Regex.Matches(l.Cap.Html, "<td>Royal</td>"));
        // Only the 30-point round remains, so it now ranks Ann.
        Assert.Equal(new[] { "1. Ann 30" }, (await Board(l.Cap, l.Id)).Item1);
    }

    [Fact]
    public async Task RoundDatedWithAMonthNameShowsItsDateOnGolferRounds()
    {
        var l = await NewLeague();
        var a = await Member(l, "Ann");
        await a.Get("LeagueRound.aspx?LId=" + l.Id);
        // The round date is given with a weekday and a month name.
        var f = Fields("30"); f["txtRondDate"] = "Saturday, 19-Dec-2026";
        await a.Post("btnSave", f);
        Assert.Contains("League game data captured successfully!", a.Html);
        await a.Get((await Board(a, l.Id)).Item2.Single());
        // The rounds page shows that date as M/d/yyyy.
        Assert.Contains("<td>12/19/2026</td>", a.Html);
    }

    [Fact]
    public async Task LeagueRoundChecksEveryField()
    {
        var l = await NewLeague();
        await l.Cap.Get("LeagueRound.aspx?LId=" + l.Id);
        // Each case starts from a valid Fields set and spoils one field, so only that field's
        // message can appear.
        foreach (var (field, value, msg) in new[] { ("txtCourseHCP", "x", "Course Handicap"), ("txtHCPIndex", "", "Handicap Index"),
            ("txtBirdies", "1.5", "Birdies"), ("txtPoints", "", "Points"), ("txtStrokes", "x", "Strokes") })
        {
            var f = Fields("30"); f[field] = value;
            await l.Cap.Post("btnSave", f);
            Assert.Contains(msg + " value must be an number.", l.Cap.Html);
        }
        // Month 13 is not a date, so the round date is refused.
        var d = Fields("30"); d["txtRondDate"] = "2024-13-45";
        await l.Cap.Post("btnSave", d);
        Assert.Contains("Invalid date entered for round date", l.Cap.Html);
        // None of the refused posts saved a round, so the board is still empty.
        Assert.Empty((await Board(l.Cap, l.Id)).Item1);

        // With two leagues the golfer picks one before the round is saved.
        await l.Cap.Get("LeagueMaint.aspx");
        await l.Cap.Post("btnSave", new() { ["txtName"] = "Second " + l.Name, ["txtStartDate"] = "2024-01-01", ["txtEndDate"] = "2030-12-31",
            ["txtMinRounds"] = "3", ["txtRoundFee"] = "50" });
        // Without LId and with two leagues, the league must be picked before the round can be
        // saved.
        await l.Cap.Get("LeagueRound.aspx");
        await l.Cap.Post("btnSave", Fields("30"));
        Assert.Contains("Please select a league.", l.Cap.Html);
    }
}
