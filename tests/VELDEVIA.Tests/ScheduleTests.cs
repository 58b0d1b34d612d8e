/*
 * Exercises LeagueSchedule.aspx and the round list it links to, and reads each result out of the
 * raw HTML with regular expressions. Captain makes a fresh captain with one league, Summer, and
 * leaves the browser on the schedule page. Schedule posts btnSave with course, date and fee, so
 * each call depends on the page the browser loaded last. Target and Names pull postback targets
 * and numbered name cells out of the page, so later posts can aim at controls whose generated
 * names are not known ahead.
 */
using System.Text.RegularExpressions;

namespace VELDEVIA.Tests;

public class ScheduleTests
{
    // A new captain with one league made through LeagueMaint.aspx, on LeagueSchedule.aspx.
    static async Task<Browser> Captain()
    {
        var b = new Browser();
        await b.NewCaptain("Sched " + Guid.NewGuid().ToString("N")[..8]);
        await b.Get("LeagueMaint.aspx");
        await b.Post("btnSave", new() { ["txtName"] = "Summer", ["txtStartDate"] = "2030-01-01", ["txtEndDate"] = "2030-12-31",
            ["txtMinRounds"] = "3", ["txtRoundFee"] = "50" });
        await b.Get("LeagueSchedule.aspx");
        return b;
    }

    /// <summary>
    /// Returns the HTML of the response, which the tests search for the page's message. The
    /// defaults make a valid round, so each call can vary a single field.
    /// </summary>
    static Task<string> Schedule(Browser b, string course, string date = "2030-05-02", string fee = "150") =>
        b.Post("btnSave", new() { ["txtCourse"] = course, ["txtRondDate"] = date, ["txtFee"] = fee });

    // The postback target of a link (__doPostBack) whose text is given.
    static string Target(Browser b, string text) => Regex.Match(b.Html, "__doPostBack\\(&#39;([^&]*)&#39;[^>]*>" + Regex.Escape(text) + "<").Groups[1].Value;

    /// <summary>
    /// Collects, in page order, the cell texts that start with a number, a dot and a space, such as
    /// "1. Ann Bell", which is how the round list numbers its names.
    /// </summary>
    static string[] Names(Browser b) => Regex.Matches(b.Html, "<td>(\\d+\\. [^<]*)</td>").Select(m => m.Groups[1].Value).ToArray();

    [Fact]
    public async Task Captain_SchedulesListsEditsAndFillsARoundList()
    {
        var b = await Captain();
        Assert.Contains("League game scheduled successfully!", await Schedule(b, "Royal Links"));
        await b.Get("LeagueSchedule.aspx");
        await Schedule(b, "Pine Valley", "2030-06-09");
        await b.Get("LeagueSchedule.aspx");
        // Summer's rounds are listed only after the league drop-down is picked, and its option
        // value is read from the page rather than assumed.
        await b.Post("drpLeagues", new() { ["drpLeagues"] = Regex.Match(b.Html, "value=\"(\\d+)\">Summer<").Groups[1].Value });
        Assert.Matches("(?s)Royal Links.*05/02/2030.*Pine Valley.*06/09/2030", b.Html);
        // Posts a control in the rounds grid, and the form then holds Pine Valley's course and
        // date. The save that follows replaces that round rather than adding one, as the later
        // check for a missing ">Pine Valley<" shows.
        await b.Post("DgRounds$ctl02$ctl01");
        Assert.Contains("value=\"Pine Valley\"", b.Html);
        Assert.Contains("value=\"2030-06-09\"", b.Html);
        Assert.Contains("League game scheduled successfully!", await Schedule(b, "Pine Valley East", "2030-06-10", "175"));
        await b.Get("LeagueSchedule.aspx");
        await b.Post("drpLeagues", new() { ["drpLeagues"] = Regex.Match(b.Html, "value=\"(\\d+)\">Summer<").Groups[1].Value });
        Assert.Matches("(?s)Royal Links.*Pine Valley East</a></td><td>06/10/2030", b.Html);
        Assert.DoesNotContain(">Pine Valley<", b.Html);

        // The course link opens its list: two names added in the open slot, the captain deletes the first.
        await b.Post(Target(b, "Pine Valley East"));
        Assert.EndsWith("/SRoundList.aspx", b.Url.AbsolutePath);
        Assert.Contains("Scheduled Pine Valley East Round.", b.Html);
        foreach (var name in new[] { "Ann Bell", "Bob Cook" })
            await b.Post(Regex.Match(b.Html, "name=\"[^\"]*\\$(DgLeaderboard[^\"]*)\" value=\"  Add  \"").Groups[1].Value, new() { ["name"] = name });
        Assert.Equal(new[] { "1. Ann Bell", "2. Bob Cook" }, Names(b));
        // Targets the first Delete image button in the list, the one on Ann Bell's row.
        await b.Post(Regex.Match(b.Html, "name=\"[^\"]*\\$(DgLeaderboard[^\"]*)\" src=\"[^\"]*Delete.png").Groups[1].Value);
        Assert.Equal(new[] { "1. Bob Cook" }, Names(b));
        Assert.Contains("value=\"  Add  \"", b.Html);
    }

    [Fact]
    public async Task Schedule_ChecksCourseFeeAndDate()
    {
        var b = await Captain();
        Assert.Contains("Please enter course name.", await Schedule(b, ""));
        Assert.Contains("Please enter league fee.", await Schedule(b, "Royal Links", fee: ""));
        // Month 13 makes the date invalid while course and fee stay valid, so only the date
        // message can appear.
        Assert.Contains("Invalid date entered for round date", await Schedule(b, "Royal Links", "2030-13-45"));
        Assert.DoesNotContain("scheduled successfully", b.Html);
        await b.Get("LeagueMaint.aspx");
        await b.Post("btnSave", new() { ["txtName"] = "Winter", ["txtStartDate"] = "2030-01-01", ["txtEndDate"] = "2030-12-31",
            ["txtMinRounds"] = "3", ["txtRoundFee"] = "50" });
        await b.Get("LeagueSchedule.aspx");
        Assert.Contains("Please select a league.", await Schedule(b, "Royal Links")); // two leagues: one is picked first
    }
}
