<%@ Page Title="League Schedule" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Inherits="VELDEVIA.LeagueSchedule" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Schedule a league round</h2>
    <div id="dvMain" runat="server">
        <p><asp:Label ID="lblMessage2" runat="server" /></p>
        <p>League <input type="text" id="txtLeagueName" runat="server" />
           <asp:DropDownList ID="drpLeagueName" runat="server" AutoPostBack="true" AppendDataBoundItems="true" OnSelectedIndexChanged="drpLeagueName_OnSelectedIndexChanged">
               <asp:ListItem Text="" Value="" />
           </asp:DropDownList></p>
        <p>Course <input type="text" id="txtCourse" runat="server" /></p>
        <p>League fee <input type="text" id="txtFee" runat="server" /></p>
        <p>Round date <asp:TextBox ID="txtRondDate" runat="server" />
           <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtRondDate" /></p>
        <p><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_OnClick" />
           <asp:Label ID="lblMessage" runat="server" /></p>
    </div>
    <div id="dvMessage" runat="server" visible="false">
        <p><asp:Label ID="lblSuccess" runat="server" /></p>
        <p><a href="LeagueSchedule.aspx">Schedule another round</a></p>
    </div>
    <h3>Scheduled rounds</h3>
    <p>League <asp:DropDownList ID="drpLeagues" runat="server" AutoPostBack="true" AppendDataBoundItems="true" OnSelectedIndexChanged="drpLeagues_OnSelectedIndexChanged">
           <asp:ListItem Text="" Value="" />
       </asp:DropDownList></p>
    <asp:DataGrid ID="DgRounds" runat="server" EnableViewState="false" OnItemCommand="DgRounds_OnItemCommand" />
</asp:Content>
