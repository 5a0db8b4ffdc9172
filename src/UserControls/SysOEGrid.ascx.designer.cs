public partial class MF_UserControls_SysOEGrid
{
    protected System.Web.UI.WebControls.GridView gvSIP;
}
