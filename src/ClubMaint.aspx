<%@ Page Title="Club" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Inherits="VELDEVIA.ClubMaint" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Club</h2>
    <div id="dvMain" runat="server">
        <p><img id="imgLogo" runat="server" alt="Club logo" width="100" visible="false" /></p>
        <p>Club name <input type="text" id="txtClubName" runat="server" /></p>
        <p>Province <asp:DropDownList ID="drpProvince" runat="server" /></p>
        <p>Email <input type="text" id="txtEmail" runat="server" /></p>
        <p>Contact <input type="text" id="txtContact" runat="server" /></p>
        <p><asp:CheckBox ID="chkPrivate" runat="server" Text="Private club" /></p>
        <p>Logo <asp:FileUpload ID="flLogo" runat="server" /></p>
        <p>Description <textarea id="txtDescr" runat="server" rows="3" cols="40"></textarea></p>
        <div id="dvCaptain" runat="server" visible="false">Captain's first name <input type="text" id="txtCaptainFirstName" runat="server" /></div>
        <div id="dvCaptainLastName" runat="server" visible="false">Captain's last name <input type="text" id="txtCaptainLastName" runat="server" /></div>
        <div id="dvEmail" runat="server" visible="false">Captain's email <input type="text" id="txtCaptainEmail" runat="server" /></div>
        <div id="dvContact" runat="server" visible="false">Captain's contact <input type="text" id="txtCaptainContact" runat="server" /></div>
        <div id="dvPassword" runat="server" visible="false">Password <input type="password" id="txtPassword" runat="server" /></div>
        <div id="dvPassword2" runat="server" visible="false">Confirm password <input type="password" id="txtPassword2" runat="server" /></div>
        <p><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_OnClick" /></p>
    </div>
    <p><asp:Label ID="lblMessage" runat="server" ForeColor="Red" /></p>
    <div id="dvMembers" runat="server">
        <h3>Members</h3>
        <p>Invite a golfer (email) <input type="text" id="txtInviteEmail" runat="server" />
           <asp:Button ID="btnInvite" runat="server" Text="Invite" OnClick="btnInvite_OnClick" /></p>
        <p><asp:Button ID="btnReg" runat="server" Text="Register a member" OnClick="btnReg_OnClick" /></p>
        <asp:DataGrid ID="DgMembers" runat="server" EnableViewState="false" OnItemCommand="DgMembers_OnItemCommand" />
    </div>
    <div id="dvMessage" runat="server" visible="false">
        <p><asp:Label ID="lblSuccess" runat="server" /></p>
    </div>
</asp:Content>
