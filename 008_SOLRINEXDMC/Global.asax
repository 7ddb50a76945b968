<%@ Application Codebehind="Global.asax.cs" Inherits="SOLRINEX.DMC.MvcApplication" Language="C#" %>
