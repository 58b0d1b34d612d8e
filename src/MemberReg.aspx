<%@ Page Title="Member Registration" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" Inherits="VELDEVIA.MemberReg" ViewStateEncryptionMode="Always" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Member Registration</h2>
    <div id="dvMain" runat="server">
        <div id="dvClub" runat="server">Club <input type="text" id="txtClubName" runat="server" /></div>
        <p>First name <input type="text" id="txtFirstName" runat="server" /></p>
        <p>Last name <input type="text" id="LastName" runat="server" /></p>
        <div id="dvMemberType" runat="server" visible="false">Member type
            <select id="MemberType" runat="server">
                <option value="2">Member</option>
                <option value="1">Captain</option>
            </select>
        </div>
        <p>Cell phone <input type="text" id="txtCellPhone" runat="server" /></p>
        <p>Email <input type="text" id="txtEmail" runat="server" /></p>
        <p>Password <input type="password" id="txtPassword" runat="server" /></p>
        <p>Handicap <asp:TextBox ID="txtHCP" runat="server" /></p>
        <p><asp:RadioButton ID="rdMale" runat="server" GroupName="Gender" Text="Male" Checked="true" />
           <asp:RadioButton ID="rdFemail" runat="server" GroupName="Gender" Text="Female" /></p>
        <p><asp:CheckBox ID="chkPrivate" runat="server" Text="Allow bets" /></p>
        <p>Photo <asp:FileUpload ID="flLogo" runat="server" />
           <img id="imgprofile" runat="server" alt="Profile picture" width="100" visible="false" /></p>
        <div id="dvGG" runat="server" visible="false">
            <p>Twitter <input type="text" id="Twitter" runat="server" /></p>
            <p>Instagram <input type="text" id="Instagram" runat="server" /></p>
            <p>Years playing <input type="text" id="YearsPlaying" runat="server" /></p>
            <p>Favourite course <input type="text" id="FavouriteCourse" runat="server" /></p>
            <p>Home course <input type="text" id="HomeCourse" runat="server" /></p>
            <p>Golf club <input type="text" id="GolfClub" runat="server" /></p>
            <p>Dream course <input type="text" id="DreamCourse" runat="server" /></p>
            <p>Favourite excuse <input type="text" id="Excuse" runat="server" /></p>
            <p>Nemesis <input type="text" id="Nemesis" runat="server" /></p>
            <p>Favourite golfer <input type="text" id="FavouriteGolfer" runat="server" /></p>
            <p>Course destination <input type="text" id="CourseDestination" runat="server" /></p>
            <p>Household <input type="text" id="Household" runat="server" /></p>
            <p>Quote <input type="text" id="Quote" runat="server" /></p>
        </div>
        <p><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_OnClick" /></p>
    </div>
    <p><asp:Label ID="lblMessage" runat="server" /></p>
    <div id="dvMessage" runat="server" visible="false">
        <p><asp:Label ID="lblSuccess" runat="server" /></p>
    </div>
</asp:Content>
