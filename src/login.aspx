<%@ Page Title="Login" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Inherits="VELDEVIA.login" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Login</h2>
    <p>Email <input type="text" id="Email" runat="server" /></p>
    <p>Password <input type="password" id="Password" runat="server" /></p>
    <p><asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_OnClick" />
       <asp:Label ID="lblMesasge" runat="server" /></p>
    <p><asp:LinkButton ID="lnkForgot" runat="server" Text="Forgot password?" OnClick="OnClick" /></p>
    <p><a href="MemberReg.aspx?New=1">New golfer? Register here</a></p>
    <p><asp:Button ID="btnClub" runat="server" Text="Register your club" OnClick="btnClub_OnClick" />
       <asp:Label ID="lblClubMessage" runat="server" /></p>
</asp:Content>
