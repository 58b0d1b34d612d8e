<%@ Page Title="League round" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Inherits="VELDEVIA.LeagueRound" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>League round</h2>
    <div id="dvMain" runat="server">
        <p><asp:Label ID="lblMessage2" runat="server" /></p>
        <p>League <input type="text" id="txtLeagueName" runat="server" />
           <asp:DropDownList ID="drpLeagueName" runat="server" Visible="false" AutoPostBack="true" AppendDataBoundItems="true"
               OnSelectedIndexChanged="drpLeagueName_OnSelectedIndexChanged"><asp:ListItem Text="" Value="" /></asp:DropDownList></p>
        <div id="dvGolfers" runat="server" visible="false">
            <p>Golfer <asp:DropDownList ID="drpGolfers" runat="server" AutoPostBack="true" AppendDataBoundItems="true"
               OnSelectedIndexChanged="drpGolfers_OnSelectedIndexChanged"><asp:ListItem Text="" Value="" /></asp:DropDownList></p>
        </div>
        <p>Course <input type="text" id="txtCourse" runat="server" /></p>
        <p>Round date <asp:TextBox ID="txtRondDate" runat="server" />
           <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtRondDate" /></p>
        <p>Course handicap <input type="text" id="txtCourseHCP" runat="server" /></p>
        <p>Handicap index <input type="text" id="txtHCPIndex" runat="server" /></p>
        <p>Birdies <input type="text" id="txtBirdies" runat="server" /></p>
        <p>Strokes <input type="text" id="txtStrokes" runat="server" /></p>
        <p>Points <input type="text" id="txtPoints" runat="server" /></p>
        <p><asp:CheckBox ID="chkHNA" runat="server" Text="Captured on HNA" />
           <asp:CheckBox ID="chkApp" runat="server" Text="Captured in app" />
           <asp:CheckBox ID="chkFee" runat="server" Text="Fee paid" /></p>
        <p><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_OnClick" />
           <asp:Label ID="lblMessage" runat="server" /></p>
    </div>
    <div id="dvMessage" runat="server" visible="false">
        <p><asp:Label ID="lblSuccess" runat="server" /></p>
    </div>
</asp:Content>
