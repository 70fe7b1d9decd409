<%@ WebService Language="C#" Class="WebServiceStub.TelvotraWS, WebServiceHost" %>
