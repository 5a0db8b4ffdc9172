/*
 * Frames the SIP order pages: exchange, group and client choice, the scheme grid, the folio list
 * and the status message. The content page subscribes to btnClickedEvent and is called when Go is
 * pressed; any exception it throws is logged and shown as message MF47. SetUserSchemeDetails keeps
 * the chosen client's id, group and Odin flag in view state. OnSubmit checks that state, and
 * SubmitTransaction copies it into the order before passing it to MFManager.
 */
using System;
using System.Data;
using LORVETRO.Common;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;

public partial class MF_MasterPages_Transactions : System.Web.UI.MasterPage
{
    public event EventHandler<EventArgs> btnClickedEvent;

    public String TransactionType { get; set; }

    public String PageTitle
    {
        set { Page.Title = value; }
    }

    public String ExchangeCode
    {
        get { return ddlExchange.SelectedValue; }
        set { ddlExchange.SelectedValue = value; }
    }

    public String ClientId
    {
        get { return txtClientId.Text.Trim(); }
        set { txtClientId.Text = value; }
    }

    public String GroupId
    {
        get { return ddlGroupId.SelectedValue; }
        set { ddlGroupId.SelectedValue = value; }
    }

    public bool EnabledClientId
    {
        set { txtClientId.Enabled = value; }
    }

    public String FolioNo
    {
        get { return ddlFolioNo.SelectedValue; }
    }

    public String ClientIdFocus
    {
        set
        {
            if (value == "Y")
            {
                txtClientId.Focus();
            }
        }
    }

    public String LoginThruOdin
    {
        get { return (String)ViewState["LoginThruOdin"]; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // The client chooser appears only for admin users.
        pnlClient.Visible = GenericConfigManager.IsAdminUser;
    }

    protected void btnGo_Click(object sender, EventArgs e)
    {
        try
        {
            btnClickedEvent(this, e);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog(@"Transactions.master", "btnGo_Click", ex.ToString());
            SetErrorMessage(MsgManager.GetMsgCodeValue("MF47"), false);
        }
    }

    public void BindGroupId()
    {
        ddlGroupId.DataSource = MFManager.GetGroupIds(SessionManager.GetLoggedinUser.UserInfo.MFConString);
        ddlGroupId.DataBind();
    }

    public void BindExchange()
    {
        ddlExchange.DataSource = MFManager.GetExchanges(SessionManager.GetLoggedinUser.UserInfo.MFConString);
        ddlExchange.DataBind();
    }

    public void SetErrorMessage(String strMessage, bool blnIsSuccess)
    {
        lblMessage.Text = strMessage;
        lblMessage.CssClass = blnIsSuccess ? "success" : "error";
    }

    public void SetSchemeBasicDetails(DataSet dsSchemeDetails)
    {
        gvScheme.DataSource = dsSchemeDetails.Tables[0];
        gvScheme.DataBind();
    }

    //The client of table 0 becomes the chosen one
    public void SetUserSchemeDetails(DataSet dsUserDetails, String strTransactionMode, TransactionDetails objTransactionDetails)
    {
        DataTable dtUser = dsUserDetails.Tables[0];
        // With no matching client, a blank row's DBNull values become empty strings. This clears
        // the view state, so OnSubmit later refuses with MF39.
        DataRow drUser = dtUser.Rows.Count > 0 ? dtUser.Rows[0] : dtUser.NewRow();

        ViewState["ClientId"] = drUser["UserId"].ToString();
        ViewState["GroupId"] = drUser["GroupId"].ToString();
        ViewState["LoginThruOdin"] = drUser["LoginThruOdin"].ToString();
        lblClientName.Text = drUser["UserName"].ToString();
        ddlFolioNo.DataSource = dsUserDetails.Tables[1];
        ddlFolioNo.DataBind();
    }

    public bool OnSubmit()
    {
        // Only SetUserSchemeDetails fills ClientId. A submit before a client lookup, or after one
        // that found no client, stops here.
        if (String.IsNullOrEmpty((String)ViewState["ClientId"]))
        {
            SetErrorMessage(MsgManager.GetMsgCodeValue("MF39"), false);
            return false;
        }
        return true;
    }

    public GenericResponse SubmitTransaction(TransactionDetails objTransactionDetails, String strOEUIMode)
    {
        // The client and group come from view state, not the text box. Editing the client id
        // without pressing Go therefore does not change whose order is written.
        objTransactionDetails.UserId = (String)ViewState["ClientId"];
        objTransactionDetails.GroupId = (String)ViewState["GroupId"];
        objTransactionDetails.ExchangeCode = ExchangeCode;
        objTransactionDetails.FolioNo = FolioNo;
        return MFManager.SubmitTransaction(objTransactionDetails, strOEUIMode, SessionManager.GetLoggedinUser.UserInfo.MFConString);
    }
}
