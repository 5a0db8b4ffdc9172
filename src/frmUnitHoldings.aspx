<%@ Page Language="C#" Inherits="LORVETRO.BasePage" %>
<%@ Import Namespace="LORVETRO.GenericBL" %>
<!DOCTYPE html>
<html>
<head><title>Unit Holdings</title></head>
<body>
<h2>Unit Holdings</h2>
<% LoggedinUser objUser = SessionManager.GetLoggedinUser;
foreach (System.Data.DataRow drHolding in LORVETRO.MutualFundBL.MFManager.GetUnitHoldings(objUser.UserId, objUser.GroupId, objUser.UserInfo.MFConString).Rows) { %>
<p><a href="frmSIPTransaction.aspx?SchemeCode=<%= drHolding["SchemeCode"] %>&amp;AMCCode=<%= drHolding["AMCCode"] %>&amp;EC=<%= drHolding["ExchangeCode"] %>&amp;ClientId=<%= objUser.UserId %>&amp;GroupId=<%= objUser.GroupId %>&amp;FolioNo=<%= drHolding["FolioNo"] %>"><%= drHolding["SchemeName"] %></a> Folio <%= drHolding["FolioNo"] %></p>
<% } %>
</body>
</html>
