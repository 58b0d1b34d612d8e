<%@ Page Title="My Golf" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Inherits="VELDEVIA.Home" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>My Golf</h2>
    <h3>My clubs</h3>
    <%= SMyClubs %>
    <p><asp:Button ID="btnClub" runat="server" Text="View my club" OnClick="OnClick" /></p>
    <h3>My leagues</h3>
    <%= SMyLeagues %>
    <h3>My league rounds</h3>
    <%= SMyLeagueRounds %>
    <h3>My tournaments</h3>
    <%= SMyTournaments %>
</asp:Content>
