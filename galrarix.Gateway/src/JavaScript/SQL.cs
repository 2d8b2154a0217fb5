/*
 * Runs SQL for scripts against a product's data source through the gateway query layer, either
 * executed directly, executed in the background with an optional timeout override, or run as a
 * query returned as an array. Each method takes the session id as an object converted with ValGuid
 * instead of using the context's session. A failed call becomes an exception carrying the query
 * layer's error message, and overloads without a service code use the one in the context.
 */
using System;

using galrarix.Types;
using galrarix.Engine;
using galrarix.Library;

namespace galrarix.Gateway.JavaScript
{
  public class SQL
  {
    AppContext context;

    public SQL(AppContext context)
    {
      this.context = context;
    }


    public void Execute(Object userSessionID, string productCode, string sqlCmd)
    {
      // An empty separator is passed when the caller gives none.
      this.Execute(userSessionID, productCode, sqlCmd, "");
    }

    public void Execute(Object userSessionIDX, string productCode, string sqlCmd, string sqlGoSep)
    {
      string errorMessage;
      // The caller's session id, converted by ValGuid, is used in place of the context's session.
      System.Guid userSessionID = Library.Data.ValGuid(userSessionIDX);
      if (!context.gateway.query.SqlExecute(userSessionID, context.serviceCode, productCode, sqlCmd, sqlGoSep, out errorMessage))
        throw new Exception(errorMessage);
    }

    public void Execute(Object userSessionIDX, string serviceCode, string productCode, string sqlCmd, string sqlGoSep)
    {
      string errorMessage;
      System.Guid userSessionID = Library.Data.ValGuid(userSessionIDX);
      if (!context.gateway.query.SqlExecute(userSessionID, serviceCode, productCode, sqlCmd, sqlGoSep, out errorMessage))
        throw new Exception(errorMessage);
    }


    public void ExecuteAsync(Object userSessionIDX, string serviceCode, string productCode, string sqlCmd)
    {
      // Passes an empty separator and -1, the value the full overload treats as no timeout
      // override.
      this.ExecuteAsync(userSessionIDX, serviceCode, productCode, sqlCmd, "", -1);
    }

    public void ExecuteAsync(Object userSessionIDX, string serviceCode, string productCode, string sqlCmd, string sqlGoSep)
    {
      this.ExecuteAsync(userSessionIDX, serviceCode, productCode, sqlCmd, sqlGoSep, -1); // -1 = don't override the timeout
    }

    public void ExecuteAsync(Object userSessionIDX, string serviceCode, string productCode, string sqlCmd, string sqlGoSep, int overrideTimeout = -1)
    {
      // Execute the supplied Sql on the target data source as an sql command list that can execute many steps including commands like Go and CreateProc
      string errorMessage;
      System.Guid userSessionID = Library.Data.ValGuid(userSessionIDX);
      if (!context.gateway.query.SqlExecuteAsync(userSessionID, serviceCode, productCode, sqlCmd, sqlGoSep, overrideTimeout, out errorMessage)) // -1 = don't override the timeout
        throw new Exception(errorMessage);
    }



    public object[] ExecuteQueryToArray(Object userSessionIDX, string productCode, string sqlCmd)
    {
      System.Guid userSessionID = Library.Data.ValGuid(userSessionIDX);
      string errorMessage;
      object[] sa;
      // sa receives the rows filled in by SqlQueryToArray and is returned only when the call
      // succeeds.
      if (!context.gateway.query.SqlQueryToArray(userSessionID, context.serviceCode, productCode, sqlCmd, out errorMessage, out sa))
        throw new Exception(errorMessage);
      return sa;
    }

    public object[] ExecuteQueryToArray(Object userSessionIDX, string serviceCode, string productCode, string sqlCmd)
    {
      System.Guid userSessionID = Library.Data.ValGuid(userSessionIDX);
      string errorMessage;
      object[] sa;
      if (!context.gateway.query.SqlQueryToArray(userSessionID, serviceCode, productCode, sqlCmd, out errorMessage, out sa))
        throw new Exception(errorMessage);
      return sa;
    }



  }
}
