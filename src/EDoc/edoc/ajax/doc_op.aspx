<%@ Page Language="C#" Inherits="edoc.edoc.ajax.doc_op" %>
