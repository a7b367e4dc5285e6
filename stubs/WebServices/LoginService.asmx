<%@ WebService Language="C#" Class="ZHTJ.WebServices.LoginService, WebServices" %>
