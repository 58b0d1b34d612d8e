<%@ Page Language="C#" AutoEventWireup="true" Inherits="VELDEVIA.Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Social Golf League</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>Social Golf League</h1>
        <p>Clubs, leagues, leaderboards and tournaments for social golfers.</p>
        <p><a href="Leagues.aspx">Active leagues</a></p>
        <% if (SMemberType == null) { %>
        <p><a href="login.aspx">Login</a> | <a href="MemberReg.aspx?New=1">Register as a golfer</a> | <a href="ClubMaint.aspx?New=1&amp;NewClub=1">Register your club</a></p>
        <% } else { %>
        <p><a href="Home.aspx">My golf</a><% if (SMemberType == "Captain" || SMemberType == "Admin") { %> | <a href="Admin.aspx">Admin</a><% } %> | <a href="logout.aspx">Logout</a></p>
        <% } %>
    </form>
</body>
</html>
