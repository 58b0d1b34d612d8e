<%@ Page Language="C#" AutoEventWireup="true" Inherits="VELDEVIA.logout" %>
<!DOCTYPE html>
<html>
<body>
    <form id="form1" runat="server"></form>
</body>
</html>
