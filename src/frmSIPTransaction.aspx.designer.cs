using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class MF_frmSIPTransaction
{
    protected MF_UserControls_SysOEGrid SysOEGridUC;
    protected HiddenField hidSchemeCode;
    protected HiddenField hidAMCCode;
    protected HiddenField hidBackMenuId;
    protected HiddenField hidTransactionMode;
    protected HiddenField hidTransactionNo;
    protected HiddenField hidOrderTime;
    protected HiddenField hidAmount;
    protected HiddenField hidLoginThruOdin;
    protected HiddenField hidRMSFunds;
    protected CheckBox chkTC;
    protected HtmlGenericControl divSubmit;
    protected HtmlGenericControl divConfirm;
}
