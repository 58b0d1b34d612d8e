<%@ Page Title="Scheduled Round" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Inherits="VELDEVIA.SRoundList" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <img id="imgLogo" runat="server" alt="" width="100" />
    <h2><%= SHeader %></h2>
    <%= SLogo %>
    <asp:DataGrid ID="DgLeaderboard" runat="server" EnableViewState="false" OnItemCommand="DgLeaderboard_OnItemCommand" />
</asp:Content>
