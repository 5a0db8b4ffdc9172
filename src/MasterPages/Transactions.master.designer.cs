using System.Web.UI.WebControls;

public partial class MF_MasterPages_Transactions
{
    protected Label lblMessage;
    protected Panel pnlClient;
    protected TextBox txtClientId;
    protected DropDownList ddlGroupId;
    protected DropDownList ddlExchange;
    protected GridView gvScheme;
    protected Label lblClientName;
    protected DropDownList ddlFolioNo;
}
