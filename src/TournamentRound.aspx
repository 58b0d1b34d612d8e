<%@ Page Title="Tournament Round" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Inherits="VELDEVIA.TournamentRound" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Tournament round</h2>
    <div id="dvMain" runat="server">
        <div id="dvGolfer" runat="server">
            <p>Golfer <input type="text" id="txtGolferName" runat="server" />
               <asp:DropDownList ID="drpGolfer" runat="server" AutoPostBack="true" OnSelectedIndexChanged="drpGolfer_OnSelectedIndexChanged" /></p>
        </div>
        <p>Course <input type="text" id="txtCourse" runat="server" /></p>
        <p>Round date <asp:TextBox ID="txtRondDate" runat="server" />
           <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtRondDate" /></p>
        <p>Course handicap <input type="text" id="txtCourseHCP" runat="server" /></p>
        <p>Handicap index <input type="text" id="txtHCPIndex" runat="server" /></p>
        <p>Birdies <input type="text" id="txtBirdies" runat="server" /></p>
        <p>Strokes <input type="text" id="txtStrokes" runat="server" /></p>
        <p>Points <input type="text" id="txtPoints" runat="server" /></p>
        <p><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_OnClick" /></p>
    </div>
    <div id="dvMessage" runat="server" visible="false">
        <p><asp:Label ID="lblSuccess" runat="server" /></p>
    </div>
</asp:Content>
