<%@ Page Title="Leaderboard" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Inherits="VELDEVIA.Leaderboard" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <p><img id="imgLogo" runat="server" alt="" /><%= SLogo %></p>
    <h2><%= SHeader %></h2>
    <asp:DataGrid ID="DgLeaderboard" runat="server" OnItemCommand="DgLeaderboard_OnItemCommand" />
</asp:Content>
