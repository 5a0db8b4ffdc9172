/*
 * Runs the SIP pages' SQLite reads and writes. GetDataSet is the path to the database, and
 * ExecuteScalar and Fill build on it to return a first cell or copy columns into same-named
 * fields. SubmitTransaction validates an order with one query that yields message texts. In mode C
 * it then writes the order, guarded by the order's LastUpdateTime.
 */
using System;
using System.Data;
using System.Reflection;
using LORVETRO.Common;
using LORVETRO.GenericBL;
using Mono.Data.Sqlite;

namespace LORVETRO.MutualFundBL;

public static class MFManager
{
    //Values are @p0, @p1, ... and an order's members by name
    internal static DataSet GetDataSet(String strConString, String strSql, params Object[] objValues)
    {
        DataSet dsResult = new DataSet();
        using (SqliteConnection objConnection = new SqliteConnection(strConString))
        {
            SqliteDataAdapter objAdapter = new SqliteDataAdapter(strSql, objConnection);
            // Each value is bound as @pN by its position. A TransactionDetails value also binds
            // each public field as @FieldName, so one SQL text can mix both; SubmitTransaction
            // uses @p1 after the order at position 0.
            for (int i = 0; i < objValues.Length; i++)
            {
                objAdapter.SelectCommand.Parameters.AddWithValue("@p" + i, objValues[i]);
                if (objValues[i] is TransactionDetails)
                {
                    foreach (FieldInfo objField in typeof(TransactionDetails).GetFields())
                    {
                        objAdapter.SelectCommand.Parameters.AddWithValue("@" + objField.Name, objField.GetValue(objValues[i]));
                    }
                }
            }
            // Each statement that returns rows adds its own table in order, which callers read as
            // Tables[0] and Tables[1].
            objAdapter.Fill(dsResult);
        }
        return dsResult;
    }

    internal static Object ExecuteScalar(String strConString, String strSql, params Object[] objValues)
    {
        DataRow[] drResult = GetDataSet(strConString, strSql, objValues).Tables[0].Select();
        return drResult.Length > 0 ? drResult[0][0] : null;
    }

    //Members from the columns of the same name
    internal static void Fill(Object objTarget, DataTable dtSource)
    {
        // Every row is copied over the same target, so the last non-NULL value of each field wins.
        // No rows leaves the target unchanged. A field without a same-named column makes the
        // indexer throw.
        foreach (DataRow drSource in dtSource.Rows)
        {
            foreach (FieldInfo objField in objTarget.GetType().GetFields())
            {
                if (drSource[objField.Name] != DBNull.Value)
                {
                    objField.SetValue(objTarget, Convert.ChangeType(drSource[objField.Name], objField.FieldType));
                }
            }
        }
    }

    public static DataTable GetGroupIds(String strConString)
    {
        return GetDataSet(strConString, "SELECT DISTINCT GroupId FROM Users WHERE IsAdmin = 0").Tables[0];
    }

    public static DataTable GetExchanges(String strConString)
    {
        return GetDataSet(strConString, "SELECT * FROM Exchanges").Tables[0];
    }

    public static DataTable GetUnitHoldings(String strUserId, String strGroupId, String strConString)
    {
        return GetDataSet(strConString, "SELECT * FROM Holdings NATURAL JOIN Schemes WHERE UserId = @p0 AND GroupId = @p1", strUserId, strGroupId).Tables[0];
    }

    //Table 0: the scheme, table 1: its SIP rows
    public static GenericResponse GetSchemeDetails(int iExchangeCode, String strSchemeCode, String strTransactionType, String strConString, String strXPlazaGroupId)
    {
        return new GenericResponse { ResponseDataset = GetDataSet(strConString, "SELECT * FROM Schemes WHERE SchemeCode = @p0 AND ExchangeCode = @p1; SELECT * FROM SchemeSIP WHERE SchemeCode = @p0", strSchemeCode, iExchangeCode) };
    }

    //Table 0: the client, table 1: the client's folios of that AMC, strFolioNo first
    public static GenericResponse GetUserAMCDetails(String strUserId, String strGroupId, int iExchangeCode, String strSchemeCode, String strAMCCode, String strFolioNo, String strBuySell, String strSIPFlag, String strTransactionType, String strConString)
    {
        // FolioNo = @p3 is 1 only for the requested folio, so DESC puts it first. For example,
        // folios F100 and F301 with @p3 = F301 come back as F301, F100.
        return new GenericResponse { ResponseDataset = GetDataSet(strConString, "SELECT * FROM Users WHERE UserId = @p0 AND GroupId = @p1 AND IsAdmin = 0;"
            + "SELECT FolioNo FROM Holdings WHERE UserId = @p0 AND GroupId = @p1 AND AMCCode = @p2 GROUP BY FolioNo ORDER BY FolioNo = @p3 DESC, FolioNo", strUserId, strGroupId, strAMCCode, strFolioNo) };
    }

    public static String GetLoginThruOdin(String strUserId, String strGroupId, String strConString)
    {
        return (String)ExecuteScalar(strConString, "SELECT LoginThruOdin FROM Users WHERE UserId = @p0 AND GroupId = @p1", strUserId, strGroupId);
    }

    public static double GetAvailableBalance(String strUserId, String strGroupId, int iSegmentId, String strOMConString)
    {
        return Convert.ToDouble(ExecuteScalar(strOMConString, "SELECT AvailableBalance FROM Funds WHERE UserId = @p0 AND GroupId = @p1 AND SegmentId = @p2", strUserId, strGroupId, iSegmentId));
    }

    //"S" checks the order against the SIP row of its frequency, "C" checks and stores it; an order read back only while unchanged
    public static GenericResponse SubmitTransaction(TransactionDetails objTransactionDetails, String strOEUIMode, String strConString)
    {
        GenericResponse objGenericResponse = new GenericResponse();
        // The LEFT JOIN keeps the message rows even when no SchemeSIP row matches. In that case
        // MinAmount is NULL, so MF40 qualifies, while MF41 and MF42 cannot, because comparisons
        // with NULL are not true. date() yields NULL for an empty or unparsable date, which
        // selects MF43.
        foreach (DataRow drMessage in GetDataSet(strConString, "SELECT MsgText FROM Messages LEFT JOIN SchemeSIP ON SchemeCode = @SchemeCode AND Frequency = @Frequency WHERE MsgCode = 'MF40' AND MinAmount IS NULL "
            + "OR MsgCode = 'MF41' AND @Amount < MinAmount OR MsgCode = 'MF42' AND @EnrolmentPeriod < MinInstallments OR MsgCode = 'MF43' AND date(@StartingDate) IS NULL ORDER BY MsgCode", objTransactionDetails).Tables[0].Rows)
        {
            objGenericResponse.Messages.Add((String)drMessage[0]);
        }

        //A new order has no TransactionSeqNo yet
        if (objGenericResponse.Messages.Count == 0 && strOEUIMode == "C" && Convert.ToInt32(ExecuteScalar(strConString, "REPLACE INTO SIPOrders SELECT NULLIF(@TransactionSeqNo, ''), @BaseTransactionSeqNo, @TransactionType, "
            + "@TransactionMode, @UserId, @GroupId, @ExchangeCode, @SchemeCode, @AMCCode, @FolioNo, @Amount, @OldAmount, @Frequency, @EnrolmentPeriod, @RemainingDues, @StartingDate, @p1 WHERE @TransactionSeqNo = '' "
            + "OR EXISTS (SELECT * FROM SIPOrders WHERE TransactionSeqNo = @TransactionSeqNo AND LastUpdateTime = @LastUpdateTime); SELECT changes()", objTransactionDetails, DateTime.Now.ToString("o"))) == 0)
        {
            // This runs only when validation passed, the mode is C and changes() reported zero
            // rows. The WHERE writes only for a new order or when the stored LastUpdateTime still
            // equals the one read. After another save in between, nothing is written.
            objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF44"));
        }
        // True only with no messages, so a valid order in mode S returns true without writing.
        objGenericResponse.ResponseStatus = objGenericResponse.Messages.Count == 0;
        return objGenericResponse;
    }
}

//An SIP order; its members are the columns of SIPOrders
public class TransactionDetails
{
    /// <summary>
    /// Strings start empty so they bind as '' parameters. The REPLACE treats an empty
    /// TransactionSeqNo as a new order, and NULLIF stores it as NULL.
    /// </summary>
    public String TransactionSeqNo = "", BaseTransactionSeqNo = "", TransactionType = "", TransactionMode = "", UserId = "", GroupId = "", ExchangeCode = "", SchemeCode = "", AMCCode = "", FolioNo = "";
    public double Amount, OldAmount;
    public String Frequency = "";
    public int EnrolmentPeriod, RemainingDues;
    public String StartingDate = "", LastUpdateTime = "";

    public TransactionDetails()
    {
    }

    //An unknown number leaves the members empty
    public TransactionDetails(String strTransactionNo, String strTransactionType, String strConString)
    {
        // A found order also carries its LastUpdateTime, which SubmitTransaction compares to
        // refuse writing over a save made since.
        MFManager.Fill(this, MFManager.GetDataSet(strConString, "SELECT * FROM SIPOrders WHERE TransactionSeqNo = @p0 AND TransactionType = @p1", strTransactionNo, strTransactionType).Tables[0]);
    }
}
