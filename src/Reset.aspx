<%@ Page Title="Reset password" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Inherits="VELDEVIA.Reset" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Reset password</h2>
    <div id="dvReq" runat="server">
        <p>Email <input type="text" id="Email" runat="server" /></p>
        <p><asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_OnClick" />
           <asp:Label ID="lblMesasge" runat="server" /></p>
    </div>
    <div id="dvReset" runat="server" visible="false">
        <p>New password <input type="password" id="password" runat="server" /></p>
        <p>Confirm password <input type="password" id="password2" runat="server" /></p>
        <p><asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_OnClick" />
           <asp:Label ID="lblMesage2" runat="server" /></p>
    </div>
    <div id="dvMessage" runat="server" visible="false">
        <p><asp:Label ID="lblSuccess" runat="server" /></p>
        <p><a href="login.aspx">Login</a></p>
    </div>
    <%= SRounds %>
</asp:Content>
