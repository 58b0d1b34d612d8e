<%@ Application Inherits="VELDEVIA.Global" Language="C#" %>
