/*
 * Defines the order kinds and the result that business calls return: a status, a DataSet and
 * message texts. ErrorLog appends one timestamped line per call to ErrorLog.txt under the
 * application's App_Data folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;

namespace LORVETRO.Common;

public enum OrderType
{
    Purchase = 1,
    Modification = 2,
    Cancellation = 3
}

public class GenericResponse
{
    public bool ResponseStatus = true;
    public DataSet ResponseDataset;
    public List<String> Messages = new List<String>();
}

public static class ErrorLog
{
    public static void WriteLog(String strPage, String strMethod, String strText)
    {
        File.AppendAllText(HttpRuntime.AppDomainAppPath + "App_Data/ErrorLog.txt", DateTime.Now + " " + strPage + " " + strMethod + ": " + strText + Environment.NewLine);
    }
}
