<%@ Application Inherits="Fondation_WebApi.WebApiApplication" Language="C#" %>
