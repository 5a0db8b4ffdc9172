/*
 * Keeps the SIP frequency table in view state, with three added text columns that hold the order's
 * inputs. BindGrid must run first to store the table, and PreservGridState rebinds it on later
 * requests. SetSelectedRowValues copies the typed inputs back and picks the chosen row, and
 * SetModifiedDetails writes given values into a row. The enabled flag also lives in view state, so
 * a rebind keeps the inputs locked on a confirm view.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;

//A row per frequency with its limits and the order's inputs, kept as a table in the view state
public partial class MF_UserControls_SysOEGrid : System.Web.UI.UserControl
{
    private static readonly String[] strInputs = { "Amount", "NoOfInstallment", "StartingDate" };

    public String TransactionType { get; set; }
    public String TransactionMode { get; set; }
    public String Amount { get; set; }
    public String NoOfInstallment { get; set; }
    public String Frequency { get; set; }
    public String StartingDate { get; set; }

    private DataTable dtSIPDetails
    {
        get { return (DataTable)ViewState["SIPDetails"]; }
    }

    public void BindGrid(DataTable dtSIP)
    {
        foreach (String strInput in strInputs)
        {
            // The columns are added before the table is stored, so every later read and write by
            // input name finds them.
            dtSIP.Columns.Add(strInput);
        }
        ViewState["SIPDetails"] = dtSIP;
        PreservGridState();
    }

    //Binds the table again, so that rows and inputs stay across postbacks
    public void PreservGridState()
    {
        gvSIP.DataSource = dtSIPDetails;
        gvSIP.DataBind();
        // A missing flag counts as enabled; only an explicit false locks the inputs.
        EnblDsblGrid((ViewState["Enabled"] as bool?) != false);
    }

    //The inputs go into the table; the first row with an amount is the chosen one
    public void SetSelectedRowValues()
    {
        foreach (GridViewRow gvRow in gvSIP.Rows)
        {
            DataRow drSIP = dtSIPDetails.Rows[gvRow.RowIndex];
            foreach (String strInput in strInputs)
            {
                String strValue = ((TextBox)gvRow.FindControl("txt" + strInput)).Text.Trim();
                // Empty text is stored as DBNull, so a row with a blank amount is skipped below.
                drSIP[strInput] = strValue.Length > 0 ? strValue : null;
            }
            if (drSIP["Amount"] != DBNull.Value)
            {
                Frequency = (String)drSIP["Frequency"];
                Amount = (String)drSIP["Amount"];
                NoOfInstallment = drSIP["NoOfInstallment"] as String;
                StartingDate = drSIP["StartingDate"] as String;
                return;
            }
        }
    }

    public void SetModifiedDetails()
    {
        // Every row with that frequency takes the values. With no match, only the rebind happens.
        foreach (DataRow drSIP in dtSIPDetails.Select("Frequency = '" + Frequency + "'"))
        {
            drSIP["Amount"] = Amount;
            drSIP["NoOfInstallment"] = NoOfInstallment;
            drSIP["StartingDate"] = StartingDate;
        }
        PreservGridState();
    }

    public void EnblDsblGrid(bool blnEnable)
    {
        ViewState["Enabled"] = blnEnable;
        foreach (GridViewRow gvRow in gvSIP.Rows)
        {
            foreach (String strInput in strInputs)
            {
                ((TextBox)gvRow.FindControl("txt" + strInput)).Enabled = blnEnable;
            }
        }
    }
}
