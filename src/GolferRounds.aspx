<%@ Page Title="Golfer rounds" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Inherits="VELDEVIA.GolferRounds" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <p><img src="<%= SLogo %>" alt="" /></p>
    <h2><%= SHeader %></h2>
    <asp:DataGrid ID="DgRounds" runat="server" EnableViewState="false" OnItemCommand="DgRounds_OnItemCommand" />
</asp:Content>
