<%@ WebService Language="C#" Class="Calvenix.CalvenixServis" %>
