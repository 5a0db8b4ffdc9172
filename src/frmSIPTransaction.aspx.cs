/*
 * Places, modifies or cancels a SIP order for one mutual fund scheme through the Transactions
 * master page and a SIP grid control. On first load it reads the scheme, AMC and exchange codes
 * from the request, or a transaction number. It then fills the scheme and SIP grid through
 * SetSchemeDetails and the user and folio details through SetUserAMCTransactionDetails. Submitting
 * takes two steps: btnSubmit_Click sends the order in "S" mode and on success swaps to the confirm
 * panel, then btnConfirm_Click sends it again in "C" mode. Hidden fields carry the scheme, AMC,
 * mode, transaction number, original amount and order time across postbacks, because a new page
 * instance and new member fields exist on every request.
 */
using LORVETRO.MutualFundBL;
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using LORVETRO;
using LORVETRO.GenericBL;
using LORVETRO.Common;

public partial class MF_frmSIPTransaction : LORVETRO.BasePage
{
    #region Member Variable
    /// <summary>
    /// These fields hold values for the current request only, so the values Page_Load sets are gone
    /// by the time a button handler runs; btnSubmit_Click therefore works out the client and group
    /// again.
    /// </summary>
    String strClientId = String.Empty;
    String strGroupId = String.Empty;
    String strFolioNo = String.Empty;

    String strAmount = string.Empty;
    String strEnrollmentPeriod = string.Empty;
    String strFreq = string.Empty;
    String strStartDate = string.Empty;
    #endregion

    #region Protected Propery

    /// <summary>
    /// Casts Page.Master to the transaction master type so the page can reach its members; the cast
    /// throws if the page is placed under a master page of another type.
    /// </summary>
    public MF_MasterPages_Transactions Master
    {
        get
        {
            return (MF_MasterPages_Transactions)Page.Master;
        }
    }
    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // The handler is attached on every request, postbacks included, because event
            // subscriptions do not survive between requests; without it the master's button click
            // would not reload the user details.
            Master.btnClickedEvent += new EventHandler<EventArgs>(Master_btnClickedEvent);
            
            Master.TransactionType = "SIP";
            Master.PageTitle = "Mutual Fund - Place Order SIP";

            //this is for paging and filteration

            SysOEGridUC.PreservGridState();


            // Binding runs only on the first request; on postbacks the page relies on view state
            // and the hidden fields set here.
            if (!this.Page.IsPostBack)
            {
                nvcCollection = LORVETRO.RequestManager.GetNameValueCollection();

                if (nvcCollection != null)
                {

                    // The master's group and exchange lists are bound before Master.ExchangeCode
                    // is assigned further down.
                    Master.BindGroupId();
                    Master.BindExchange();
                    
                    String strSchemeCode = string.Empty, strAMCCode = string.Empty, strExchCode = string.Empty;

                    // The first entry path is a new SIP purchase, and it needs all three of
                    // SchemeCode, AMCCode and EC. If any one is missing, the request is checked
                    // for TransactionMode to load an existing order for modification or
                    // cancellation.
                    if (!string.IsNullOrEmpty(nvcCollection["SchemeCode"]) && !string.IsNullOrEmpty(nvcCollection["AMCCode"]) && !string.IsNullOrEmpty(nvcCollection["EC"]))
                    {
                        strSchemeCode = nvcCollection["SchemeCode"];
                        strAMCCode = nvcCollection["AMCCode"];
                        strExchCode = nvcCollection["EC"];

                        hidSchemeCode.Value = strSchemeCode;
                        hidAMCCode.Value = strAMCCode;
                        Master.ExchangeCode = strExchCode;
                        if(strSchemeCode.Length>0 && strAMCCode.Length>0)
                        {
                            // hidBackMenuId records which entry path was taken ("UH", "MW", "OB"
                            // or "SB") and is set differently in each branch below.
                            hidBackMenuId.Value = "UH";

                            SetSchemeDetails(strSchemeCode, strExchCode);

                            //If Client Id and Group Id are available then it is from UnitHolding Page
                            if (!string.IsNullOrEmpty(nvcCollection["ClientId"]) && !string.IsNullOrEmpty(nvcCollection["GroupId"]))
                            {
                                strClientId = nvcCollection["ClientId"];
                                strGroupId = nvcCollection["GroupId"];
                                strFolioNo = nvcCollection["FolioNo"];

                                // Passing null transaction details is allowed here because
                                // SetUserAMCTransactionDetails reads that object only in
                                // modification and cancellation modes.
                                SetUserAMCTransactionDetails(strClientId, strGroupId, strExchCode, strSchemeCode, strAMCCode, strFolioNo, ((int)OrderType.Purchase).ToString(), null);

                                if (GenericConfigManager.IsAdminUser)
                                {
                                    Master.ClientId = strClientId;
                                    Master.GroupId = strGroupId;
                                }

                                // The client comes from the request on this path, so the master's
                                // client id input is locked.
                                Master.EnabledClientId = false;
                            }
                            else
                            {
                                hidBackMenuId.Value = "MW";
                                //For other users
                                if (!GenericConfigManager.IsAdminUser)
                                {
                                    // Users who are not admins always trade for themselves, so the
                                    // user id and group of the session user are used. Admins only
                                    // get focus on the client id input, and their details load
                                    // later through Master_btnClickedEvent.
                                    strClientId = SessionManager.GetLoggedinUser.UserId;
                                    strGroupId = SessionManager.GetLoggedinUser.GroupId;
                                    SetUserAMCTransactionDetails(strClientId, strGroupId, strExchCode, strSchemeCode, strAMCCode, Master.FolioNo, ((int)OrderType.Purchase).ToString(), null);
                                }
                                else
                                {
                                    Master.ClientIdFocus = "Y";
                                }
                            }
                        }
                        else
                        {
                            Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF19"), false);
                        }

                    }
                    else if (!string.IsNullOrEmpty(nvcCollection["TransactionMode"]))
                    {
                        // The mode is stored so that later postbacks, such as submit, confirm and
                        // message selection, can tell a modification from a new order.
                        hidTransactionMode.Value = nvcCollection["TransactionMode"];

                        if (!string.IsNullOrEmpty(nvcCollection["TransactionNo"]))
                        {

                            String strTransactionNo = nvcCollection["TransactionNo"];

                            if (strTransactionNo.Length > 0)
                            {
                                // Only modification keeps the transaction number and sets the back
                                // marker "OB". SubmitTransactionToMaster later sends that number
                                // as TransactionSeqNo and BaseTransactionSeqNo. Cancellation only
                                // sets the back marker "SB".
                                if (hidTransactionMode.Value == ((int)OrderType.Modification).ToString())
                                {
                                    hidTransactionNo.Value = strTransactionNo;
                                    hidBackMenuId.Value = "OB";
                                }
                                else if (hidTransactionMode.Value == ((int)OrderType.Cancellation).ToString())
                                {
                                    hidBackMenuId.Value = "SB";
                                }
                                //Read The Transaction Details from Base Table,Assuming Base Value
                                TransactionDetails objTransactionDetails = new TransactionDetails(strTransactionNo, "SIP", SessionManager.GetLoggedinUser.UserInfo.MFConString);

                                strSchemeCode = objTransactionDetails.SchemeCode;
                                hidSchemeCode.Value = strSchemeCode;
                                hidAMCCode.Value = objTransactionDetails.AMCCode;
                                strExchCode = objTransactionDetails.ExchangeCode;
                                Master.ExchangeCode = strExchCode;

                                if (GenericConfigManager.IsAdminUser)
                                {
                                    Master.ClientId = objTransactionDetails.UserId;
                                    Master.GroupId = objTransactionDetails.GroupId;
                                }

                                // The client is fixed by the loaded order, so the client id input
                                // is locked for every user.
                                Master.EnabledClientId = false;

                                if (strSchemeCode.Length > 0)
                                {
                                    SetSchemeDetails(strSchemeCode, strExchCode);
                                    SetUserAMCTransactionDetails(objTransactionDetails.UserId, objTransactionDetails.GroupId, strExchCode, strSchemeCode, objTransactionDetails.AMCCode, objTransactionDetails.FolioNo, hidTransactionMode.Value, objTransactionDetails);
                                }
                                else
                                {
                                    Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF19"), false);
                                }

                            }
                            else
                            {
                                Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF37"), false);
                            }

                        }
                    }
                    else
                    {
                        // Reached when the request has neither the scheme triple nor a
                        // TransactionMode.
                        Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF38"), false);
                    }

                }
                else
                {
                    Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF38"), false);
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure during load is logged and the generic MF47 message is shown; controls
            // bound before the failure stay as they are.
            ErrorLog.WriteLog(@"frmSIPTransaction.aspx", "Page_Load", ex.ToString());
            Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF47"), false);
        }
    }

    private void Master_btnClickedEvent(object sender, EventArgs e)
    {
        // Runs when the master raises its button event, such as after an admin chooses a client.
        // It reloads the user and AMC details from the master's current client, group, exchange
        // and folio, always in purchase mode.
        SetUserAMCTransactionDetails(Master.ClientId, Master.GroupId, Master.ExchangeCode, hidSchemeCode.Value, hidAMCCode.Value, Master.FolioNo, ((int)OrderType.Purchase).ToString(), null);
    }


    /// <summary>
    /// Method to bind the scheme details 
    /// </summary>
    /// <param name="strSchemeCode"></param>
    /// <param name="strExchCode"></param>
    private void SetSchemeDetails(string strSchemeCode, string strExchCode)
    {
        // Convert.ToInt32 throws on an exchange code that is not numeric; inside Page_Load that is
        // caught and reported as MF47.
        GenericResponse objGenericResponse = MFManager.GetSchemeDetails(Convert.ToInt32(strExchCode), strSchemeCode, "SIP", SessionManager.GetLoggedinUser.UserInfo.MFConString, SessionManager.GetLoggedinUser.XPlazaGroupId);

        // Table 0 of the response goes to the master's basic scheme display. The second table
        // holds the SIP rows, and the grid is bound only when that table has rows.
        if (objGenericResponse.ResponseStatus && objGenericResponse.ResponseDataset.Tables.Count > 0)
        {
            Master.SetSchemeBasicDetails(objGenericResponse.ResponseDataset);

            DataTable dtSchemeSIPDetails = objGenericResponse.ResponseDataset.Tables[1];
            if (dtSchemeSIPDetails != null && dtSchemeSIPDetails.Rows.Count > 0)
            {
                SetSchemeSIPDetails(dtSchemeSIPDetails);
            }
        }
    }

    /// <summary>
    /// Method to bind user and AMC transaction details
    /// Condition is applied in Get User and AMCDetails.
    /// </summary>
    /// <param name="strUserId"></param>
    /// <param name="strGroupId"></param>
    /// <param name="strExchCode"></param>
    /// <param name="strSchemeCode"></param>
    /// <param name="strAMCCode"></param>
    /// <param name="strFolioNo"></param>
    /// <param name="strTransactionMode"></param>
    private void SetUserAMCTransactionDetails(String strUserId, String strGroupId, String strExchCode, String strSchemeCode, String strAMCCode, String strFolioNo, String strTransactionMode, TransactionDetails objTransactionDetails)
    {
        GenericResponse objGenericResponse = MFManager.GetUserAMCDetails(strUserId, strGroupId, Convert.ToInt32(strExchCode), strSchemeCode, strAMCCode, strFolioNo, "P", "Y", "SIP", SessionManager.GetLoggedinUser.UserInfo.MFConString);

        Master.TransactionType = "SIP";
        SysOEGridUC.TransactionType = "SIP";

        // For a modification, the original order time and amount go into hidden fields, where
        // SubmitTransactionToMaster reads them as LastUpdateTime and OldAmount. The grid is preset
        // with the order's amount, number of installments, frequency and start date. Amounts are
        // formatted to two decimals, so 1500 becomes "1500.00".
        if (strTransactionMode == ((int)OrderType.Modification).ToString())
        {
            hidOrderTime.Value = objTransactionDetails.LastUpdateTime;
            hidAmount.Value = objTransactionDetails.Amount.ToString("0.00");
            SysOEGridUC.TransactionMode = ((int)OrderType.Modification).ToString();
            SysOEGridUC.Amount = objTransactionDetails.Amount.ToString("0.00");
            SysOEGridUC.NoOfInstallment = objTransactionDetails.EnrolmentPeriod.ToString();
            SysOEGridUC.Frequency = objTransactionDetails.Frequency;
            SysOEGridUC.StartingDate = objTransactionDetails.StartingDate;
            SysOEGridUC.SetModifiedDetails();
        }
        // For a cancellation, hidTransactionMode is reset to purchase, so a later submit takes the
        // purchase branch of SubmitTransactionToMaster, while the grid itself is put in
        // cancellation mode. Unlike modification, the start date is not preset.
        if (strTransactionMode == ((int)OrderType.Cancellation).ToString())
        {
            hidTransactionMode.Value = ((int)OrderType.Purchase).ToString();
            SysOEGridUC.TransactionMode = ((int)OrderType.Cancellation).ToString();
            SysOEGridUC.Amount = objTransactionDetails.Amount.ToString("0.00");
            SysOEGridUC.NoOfInstallment = objTransactionDetails.EnrolmentPeriod.ToString();
            SysOEGridUC.Frequency = objTransactionDetails.Frequency;
            SysOEGridUC.SetModifiedDetails();
        }
        if (objGenericResponse.ResponseStatus && objGenericResponse.ResponseDataset.Tables.Count > 0)
        {
            // The current hidTransactionMode value is passed here, so a cancellation is sent as
            // purchase because of the reset above.
            Master.SetUserSchemeDetails(objGenericResponse.ResponseDataset, hidTransactionMode.Value, objTransactionDetails);
        }

        // The returned value is kept in a hidden field for the postback.
        hidLoginThruOdin.Value=MFManager.GetLoginThruOdin(strUserId, strGroupId, SessionManager.GetLoggedinUser.UserInfo.MFConString);
    }

    private void SetSchemeSIPDetails(DataTable dtSIPDetails)
    {
        SysOEGridUC.BindGrid(dtSIPDetails);
    }

    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        try
        {
            // Admins submit for the client chosen on the master; other users always submit for
            // their session identity. These values are needed for the balance lookup after a
            // successful submit.
            if (GenericConfigManager.IsAdminUser)
            {
                strClientId = Master.ClientId;
                strGroupId = Master.GroupId;
            }
            else
            {
                strClientId = SessionManager.GetLoggedinUser.UserId;
                strGroupId = SessionManager.GetLoggedinUser.GroupId;
            }

            // Copies the grid's selected row into its Amount, Frequency, NoOfInstallment and
            // StartingDate properties before the master validates the form.
            SysOEGridUC.SetSelectedRowValues();

            // When the master's validation fails, nothing is sent.
            if (Master.OnSubmit())
            {
                hidLoginThruOdin.Value = Master.LoginThruOdin;
                // "S" is the first of the two submit stages. Any messages that come back are shown
                // even when the response status is true.
                GenericResponse objCommonResponse = SubmitTransactionToMaster("S");

                if (objCommonResponse.Messages.Count > 0)
                {
                    Master.SetErrorMessage(PrepareDisplayMessage(objCommonResponse.Messages), false);
                }

                if (objCommonResponse.ResponseStatus)
                {
                    // On success the form is locked and the confirm panel replaces the submit
                    // panel, so the user must confirm or cancel.
                    DisableFields();

                    // Available funds are fetched only when the master reports LoginThruOdin as
                    // "1".
                    if (Master.LoginThruOdin == "1")
                    {
                        hidRMSFunds.Value = MFManager.GetAvailableBalance(strClientId, strGroupId, 2, SessionManager.GetLoggedinUser.UserInfo.OMConString).ToString();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog(@"frmSIPTransaction.aspx", "btnSubmit_Click", ex.ToString());
            Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF45"), false);
        }
    }

    /// <summary>
    /// Each message is preceded by "&lt;br/&gt;&lt;li&gt;", with no closing tags. For example,
    /// ["A","B"] gives "&lt;br/&gt;&lt;li&gt;A&lt;br/&gt;&lt;li&gt;B", and an empty list gives an
    /// empty string.
    /// </summary>
    private String PrepareDisplayMessage(List<String> lstMessages)
    {
        StringBuilder strDisplayMessage = new StringBuilder();

        foreach (string strMessage in lstMessages)
        {
            strDisplayMessage.Append("<br/><li>");
            strDisplayMessage.Append(strMessage);
        }

        return strDisplayMessage.ToString();
    }

    /// <summary>
    /// Builds the order from the hidden fields and the grid's selected row, then hands it to the
    /// master. strOEUIMode is "S" for submit and "C" for confirm.
    /// </summary>
    private GenericResponse SubmitTransactionToMaster(string strOEUIMode)
    {
        TransactionDetails objTransactionDetails = new TransactionDetails();

        objTransactionDetails.SchemeCode = hidSchemeCode.Value.Trim();
        objTransactionDetails.AMCCode = hidAMCCode.Value.Trim();
        objTransactionDetails.TransactionType = "SIP";

        // Modification sends the original sequence number and last update time with the order.
        // Every other mode, cancellation included after its reset, is sent as a purchase.
        if (hidTransactionMode.Value == ((int)OrderType.Modification).ToString())
        {
            objTransactionDetails.TransactionMode = ((int)OrderType.Modification).ToString();
            objTransactionDetails.TransactionSeqNo = hidTransactionNo.Value.Trim();
            objTransactionDetails.BaseTransactionSeqNo = hidTransactionNo.Value.Trim();
            objTransactionDetails.LastUpdateTime = hidOrderTime.Value.Trim();
        }
        else
        {
            objTransactionDetails.TransactionMode = ((int)OrderType.Purchase).ToString();
        }

        // The selected row is read again so that the confirm stage uses the values currently shown
        // in the grid.
        SysOEGridUC.SetSelectedRowValues();
        objTransactionDetails.Amount = Convert.ToDouble(SysOEGridUC.Amount);
        objTransactionDetails.Frequency = SysOEGridUC.Frequency;
        objTransactionDetails.EnrolmentPeriod = Convert.ToInt32(SysOEGridUC.NoOfInstallment);
        // One installment is counted as already due, so 12 installments give 11 remaining dues,
        // and 0 installments give -1.
        objTransactionDetails.RemainingDues = objTransactionDetails.EnrolmentPeriod - 1;
        objTransactionDetails.StartingDate = SysOEGridUC.StartingDate;

            if (hidTransactionMode.Value == ((int)OrderType.Modification).ToString()) 
            {
                // OldAmount comes from hidAmount, which SetUserAMCTransactionDetails fills only
                // when a modification is loaded.
                objTransactionDetails.OldAmount = Convert.ToDouble(hidAmount.Value);
            }
        

        return Master.SubmitTransaction(objTransactionDetails, strOEUIMode);
    }

    protected void btnConfirm_Click(object sender, EventArgs e)
    {
        try
        {
            // "C" confirms the order. On failure the messages are shown and the form is unlocked
            // so the user can edit and submit again.
            GenericResponse objCommonResponse = SubmitTransactionToMaster("C");

            if (!objCommonResponse.ResponseStatus)
            {
                Master.SetErrorMessage(PrepareDisplayMessage(objCommonResponse.Messages), false);
                EnableFields();
            }
            else
            {
                // The success message depends on the stored mode: MF145 for a modification and
                // MF46 for a new SIP; both are shown with the flag set to true.
                if (hidTransactionMode.Value == ((int)OrderType.Modification).ToString())
                {
                    Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF145"), true);
                }
                //For New SIP Booking
                else
                {
                    Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF46"), true);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog(@"frmSIPTransaction.aspx", "btnConfirm_Click", ex.ToString());
            Master.SetErrorMessage(MsgManager.GetMsgCodeValue("MF45"), false);
        }
    }

    /// <summary>
    /// Locks the grid and the terms checkbox, and swaps the submit panel for the confirm panel
    /// through inline display styles.
    /// </summary>
    private void DisableFields()
    {
        //Disable Grid
        SysOEGridUC.EnblDsblGrid(false);
        chkTC.Enabled = false;
        divSubmit.Style.Add("display", "none");
        divConfirm.Style.Add("display", "block");
    }

    /// <summary>
    /// Does the reverse of DisableFields, returning the page to its editable submit state.
    /// </summary>
    private void EnableFields()
    {
        //Enable Grid
        SysOEGridUC.EnblDsblGrid(true);
        chkTC.Enabled = true;
        divSubmit.Style.Add("display", "block");
        divConfirm.Style.Add("display", "none");
    }

    protected void btnBack_Click(object sender, EventArgs e)
    {
        // Always transfers to the unit holdings page, whatever hidBackMenuId holds. With false,
        // the current form and query string are not passed on.
        Server.Transfer("frmUnitHoldings.aspx", false);
    }

    protected void btnCancel_Click(object sender, EventArgs e)
    {
        // Cancelling the confirm stage only unlocks the form; nothing is sent to the master.
        EnableFields();
    }

    /// <summary>
    /// Filled only on the first request in Page_Load, so it is null during postbacks.
    /// </summary>
    private NameValueCollection nvcCollection;
}
