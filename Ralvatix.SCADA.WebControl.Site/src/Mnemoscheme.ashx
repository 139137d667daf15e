<%@ WebHandler Language="C#" Class="Ralvatix.SCADA.WebControl.Site.Code.MnemoschemeHandler" %>
