<%@ Page Title="Tournament" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Inherits="VELDEVIA.Tournament" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Tournament</h2>
    <div id="dvMain" runat="server">
        <p>Club <input type="text" id="txtClubname" runat="server" />
           <asp:DropDownList ID="drpClubName" runat="server" AutoPostBack="true" AppendDataBoundItems="true" Visible="false" OnSelectedIndexChanged="drpClubName_OnSelectedIndexChanged">
               <asp:ListItem Text="" Value="" />
           </asp:DropDownList>
           <asp:LinkButton ID="lnkinter" runat="server" Text="Inter-club tournament" OnClick="lnkInterClubs_OnClick" /></p>
        <p>Name <input type="text" id="txtName" runat="server" /></p>
        <p>Start date <asp:TextBox ID="txtStartDate" runat="server" />
           <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtStartDate" /></p>
        <p>End date <asp:TextBox ID="txtEndDate" runat="server" />
           <ajaxToolkit:CalendarExtender ID="CalendarExtender2" runat="server" TargetControlID="txtEndDate" /></p>
        <p>Entry fee <input type="text" id="txtEntryFee" runat="server" /></p>
        <p>Prize money <input type="text" id="PriceMoney" runat="server" /></p>
        <p>Logo <asp:FileUpload ID="flLogo" runat="server" /> <img id="imgLogo" runat="server" alt="" width="100" /></p>
        <p><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_OnClick" />
           <asp:Label ID="lblMessage" runat="server" /></p>
        <div id="dvMembers" runat="server" visible="false">
            <h3>Members</h3>
            <p>Invite a golfer: email <input type="text" id="txtInviteEmail" runat="server" />
               <asp:Button ID="btnInvite" runat="server" Text="Invite" OnClick="btnInvite_OnClick" />
               <asp:Label ID="Label1" runat="server" /></p>
            <asp:DataGrid ID="DgMembers" runat="server" EnableViewState="false" OnItemCommand="DgMembers_OnItemCommand" />
        </div>
    </div>
    <div id="dvMessage" runat="server" visible="false">
        <p><asp:Label ID="lblSuccess" runat="server" /></p>
    </div>
</asp:Content>
