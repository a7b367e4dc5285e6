<%@ WebService Language="C#" Class="ZHTJ.WebServices.DataUpdateServer, WebServices" %>
