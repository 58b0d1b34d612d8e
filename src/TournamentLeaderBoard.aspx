<%@ Page Title="Tournament Leaderboard" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Inherits="VELDEVIA.TournamentLeaderboard" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2><%= STName %></h2>
    <p><%= SDates %></p>
    <p><%= SCapture %></p>
    <p><asp:LinkButton ID="lnkView" runat="server" Text="View" OnClick="OnClick" /></p>
    <%= SMyRounds %>
    <asp:DataGrid ID="DgLeaderboard" runat="server" EnableViewState="false" OnItemCommand="DgLeaderboard_OnItemCommand" />
</asp:Content>
