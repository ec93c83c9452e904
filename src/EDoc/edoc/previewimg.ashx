<%@ WebHandler Language="C#" Class="edoc.edoc.previewImg" %>
