<%@ Application Inherits="OBSATRO.MvcApplication" Language="C#" %>
