<%@ Page Title="Admin" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Inherits="VELDEVIA.Admin" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Admin</h2>
    <h3>My clubs</h3>
    <%= SMyClubs %>
    <h3>Tournaments</h3>
    <%= SMyTournaments %>
    <h3>Leagues</h3>
    <%= SMyLeagues %>
    <p><asp:Button ID="btnSchedule" runat="server" Text="Schedule league rounds" OnClick="OnClick" /></p>
</asp:Content>
