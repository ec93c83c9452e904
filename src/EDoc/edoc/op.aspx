<%@ Page Language="C#" Inherits="Portal.Portal.op" %>
<!DOCTYPE html>
<html><head><title>EDoc</title></head>
<body><form id="form1" runat="server"></form></body></html>
