<%@ Application Inherits="Ralvatix.SCADA.WebControl.Site.Code.WebControlApplication" Language="C#" %>
