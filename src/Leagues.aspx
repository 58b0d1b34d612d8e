<%@ Page Title="Leagues" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Inherits="VELDEVIA.Leagues" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Active leagues</h2>
    <div class="row"><%= SList %></div>
</asp:Content>
