<%@ Page Title="League" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Inherits="VELDEVIA.LeagueMaint" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>League</h2>
    <%= SCapture %>
    <div id="dvMain" runat="server">
        <p><img id="imgLogo" runat="server" alt="" /></p>
        <p>League name <input type="text" id="txtName" runat="server" /></p>
        <p>Club <asp:DropDownList ID="drpClub" runat="server" /></p>
        <p>Start date <asp:TextBox ID="txtStartDate" runat="server" />
           <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtStartDate" /></p>
        <p>End date <asp:TextBox ID="txtEndDate" runat="server" />
           <ajaxToolkit:CalendarExtender ID="CalendarExtender2" runat="server" TargetControlID="txtEndDate" /></p>
        <p>Minimum rounds <input type="text" id="txtMinRounds" runat="server" /></p>
        <p>Entry fee <input type="text" id="txtRoundFee" runat="server" /></p>
        <p>Prize money <input type="text" id="PriceMoney" runat="server" /></p>
        <p>Logo <asp:FileUpload ID="flLogo" runat="server" /></p>
        <p><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_OnClick" />
           <asp:Label ID="lblMessage" runat="server" /></p>
    </div>
    <div id="dvMessage" runat="server" visible="false">
        <p><asp:Label ID="lblSuccess" runat="server" /></p>
    </div>
</asp:Content>
