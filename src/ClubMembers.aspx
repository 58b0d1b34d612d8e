<%@ Page Title="Club Members" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Inherits="VELDEVIA.ClubMembers" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Club Members</h2>
    <p>Invite a golfer (email) <input type="text" id="txtEmail" runat="server" />
       <asp:Button ID="btnInvite" runat="server" Text="Invite" /></p>
    <asp:DataGrid ID="DgMembers" runat="server" />
</asp:Content>
