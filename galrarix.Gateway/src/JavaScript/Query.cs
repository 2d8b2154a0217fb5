/*
 * Runs saved (published) reports and ad-hoc XML queries on behalf of script code, taking filter
 * values either as JSON text or as Jint script values. The short overloads fill in defaults: an
 * empty service code, JSON output and useOutputNames set to true. Script values are first
 * serialized to a JSON string, then all paths reach _Execute. _Execute merges the filter values
 * into the query's filter items, runs the query through the gateway for the current session, and
 * renders either XML or a JSON envelope holding status, columns and rows. The only shared state is
 * the AppContext passed in at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using galrarix.Gateway;
using galrarix.Query;
using Jint.Native;

namespace galrarix.Gateway.JavaScript
{
  using Publish = galrarix.Query.Publish;
  /// <summary>
  /// Script-facing wrapper; every public call returns a string so results cross into the script
  /// engine as JSON (or XML) text.
  /// </summary>
  public class Query
  {
    /// <summary>
    /// Supplies the gateway, the user session ID and the fallback service code used by every
    /// execution.
    /// </summary>
    AppContext context;

    public Query(AppContext context)
    {
      this.context = context;
    }
    //---------------------------------------------------------------------------------------------------------------------------
    public string ExecutePublishedReport(string uniqueCode)
    { // 5_Utilities/ExecuteReport
      // An empty filter string means the query runs with the filter values already stored in the
      // report.
      return this.ExecutePublishedReport("", uniqueCode, "", false, true);
    }
    public string ExecutePublishedReport(string uniqueCode, JsValue filterParamsJs)
    {
      return this.ExecutePublishedReport("", uniqueCode, filterParamsJs, false, true);
    }
    public string ExecutePublishedReport(string uniqueCode, string filterParams)
    { // 5_Utilities/ExecuteReport
      return this.ExecutePublishedReport("", uniqueCode, filterParams, false, true);
    }
    public string ExecutePublishedReport(string serviceCode, string uniqueCode, JsValue filterParamsJs)
    {
      return this.ExecutePublishedReport(serviceCode, uniqueCode, filterParamsJs, false, true);
    }
    public string ExecutePublishedReport(string serviceCode, string uniqueCode, string filterParams)
    { // 5_Utilities/ExecuteReport
      return this.ExecutePublishedReport(serviceCode, uniqueCode, filterParams, false, true);
    }
    public string ExecutePublishedReport(string serviceCode, string uniqueCode, JsValue filterParamsJs, bool returnXML, bool useOutputNames)
    { // 5_Utilities/ExecuteReport
      string filterParams = "";
      // Null or undefined script values leave filterParams empty, which _Execute treats as "no
      // filters".
      if (filterParamsJs != null && filterParamsJs != JsValue.Undefined)
      {
        object o = filterParamsJs.ToObject();
        var settings = new Newtonsoft.Json.JsonSerializerSettings();
        // Dates are written as local "yyyy-MM-dd HH:mm:ss" text, so date filters reach the query
        // as plain strings rather than ISO timestamps with offsets.
        settings.DateFormatString = "yyyy-MM-dd HH:mm:ss";
        settings.DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Local;
        filterParams = Newtonsoft.Json.JsonConvert.SerializeObject(o, settings );
      }
      return this.ExecutePublishedReport(serviceCode, uniqueCode, filterParams, returnXML, useOutputNames);
    }
    public string ExecutePublishedReport(string serviceCode, string uniqueCode, string filterParams, bool returnXML, bool useOutputNames)
    { // 5_Utilities/ExecuteReport
      Publish.Item pi = new Publish.Item();
      // The unique code is split into a group and a code for the lookup; PublishFind fills pi only
      // when it returns true.
      if (context.gateway.query.PublishFind(context.userSessionID, serviceCode, galrarix.Query.Library.Publish.GetGroup(uniqueCode), galrarix.Query.Library.Publish.GetCode(uniqueCode), out pi))
      {
        // The caller's service code is stamped onto the found query item exactly as given, even
        // when empty.
        pi.queryItem.serviceCode = serviceCode;
        return this._Execute(serviceCode, pi.queryItem, filterParams, returnXML, useOutputNames, "");
      }
      // An unknown code gives the error envelope in JSON mode and null in XML mode.
      return this._ExecuteErrorReturn(returnXML, "Invalid Published Unique Code:" + uniqueCode);
    }

    //---------------------------------------------------------------------------------------------------------------------------
    public string Execute(string xmlQuery)
    {
      return this.Execute("", xmlQuery, "", false, true);
    }
    public string Execute(string xmlQuery, JsValue filterParamsJs)
    {
      return this.Execute("", xmlQuery, filterParamsJs, false, true);
    }
    public string Execute(string xmlQuery, string filterParams)
    {
      return this.Execute("", xmlQuery, filterParams, false, true);
    }
    public string Execute(string serviceCode, string xmlQuery, JsValue filterParamsJs)
    {
      return this.Execute(serviceCode, xmlQuery, filterParamsJs, false, true);
    }
    public string Execute(string serviceCode, string xmlQuery, string filterParams)
    {
      return this.Execute(serviceCode, xmlQuery, filterParams, false, true);
    }
    public string Execute(string serviceCode, string xmlQuery, JsValue filterParamsJs, bool returnXML, bool useOutputNames)
    {
      string jsonFilters = "";
      if (filterParamsJs != null && filterParamsJs != JsValue.Undefined)
      {
        // Same conversion as the published-report path, so both paths send identically formatted
        // filter JSON.
        object o = filterParamsJs.ToObject();
        var settings = new Newtonsoft.Json.JsonSerializerSettings();
        settings.DateFormatString = "yyyy-MM-dd HH:mm:ss";
        settings.DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Local;
        jsonFilters = Newtonsoft.Json.JsonConvert.SerializeObject(o, settings);
      }
      return this.Execute(serviceCode, xmlQuery, jsonFilters, returnXML, useOutputNames);
    }
    public string Execute(string serviceCode, string xmlQuery, string filterParams, bool returnXML, bool useOutputNames)
    {
      galrarix.Query.Command.Item qi = new galrarix.Query.Command.Item();
      // SerializeStringRead returns the parsed item, which replaces the blank instance created
      // above.
      qi = qi.SerializeStringRead(xmlQuery);
      qi.serviceCode = serviceCode;
      return this._Execute(serviceCode, qi, filterParams, returnXML, useOutputNames, "");
    }

    /// <summary>
    /// Builds an error with the same shape as a success result, but with null columns and rows, so
    /// scripts can always check status.errorMessage first; XML callers get null instead.
    /// </summary>
    public string _ExecuteErrorReturn(bool returnXML, string errorMessage)
    {
      if (returnXML)
        return null;

      string json = "" +
          "{\r\n" +
          "  \"status\": { \"errorMessage\": \"" + Library.Strings.JSONEncode(errorMessage) + "\" },\r\n" +
          "  \"columns\":null,\r\n" +
          "  \"rows\":null\r\n" +
          "}\r\n";
      return json;

    }

    /// <summary>
    /// Overrides filter values on qi in place, executes it, and formats the outcome; any failure
    /// returns early through _ExecuteErrorReturn.
    /// </summary>
    public string _Execute(string serviceCode, galrarix.Query.Command.Item qi, string filterParams, bool returnXML, bool useOutputNames, string jsonDateFormat)
    {
      // expects that the caller already has the qi in the right format and has the right serviceCode so those are not checked here
      if (serviceCode == null || serviceCode.Length == 0)
        serviceCode = this.context.serviceCode;

      // The date format applies only to rendering the row JSON, not to parsing the incoming
      // filters.
      if (jsonDateFormat == null || jsonDateFormat.Length == 0)
        jsonDateFormat = "ISO8601";

      if (filterParams == null)
        filterParams = "";

      // merge in the parameter values from the caller
      if (filterParams.StartsWith("{") && !filterParams.StartsWith("{*"))
      {
        try
        {
          // batchid={5|4}
          System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, Newtonsoft.Json.Linq.JToken>> kvpEnum = Newtonsoft.Json.Linq.JObject.Parse(filterParams).GetEnumerator();
          while (kvpEnum.MoveNext())
          {
            System.Collections.Generic.KeyValuePair<string, Newtonsoft.Json.Linq.JToken> kvp = kvpEnum.Current;
            string pName = kvp.Key.Trim();

            // skip blank names - they are discarded as can happen in the URL assembly when many fields are "not used" and sent along
            if (pName.Length == 0)
              continue;

            // Values are turned into strings; an operator prefix inside the value can change the
            // filter's operator below.
            string pValue = Library.Strings.FormatObject(kvp.Value);
            bool queryFound = false;

            foreach (galrarix.Query.Command.FilterItem fi in qi.filter.items)
            {
              // Names are matched without regard to case, with or without a leading "@"; for
              // example "@BatchId" matches a filter named "batchid". The first match wins.
              if (pName.Equals(fi.name, StringComparison.OrdinalIgnoreCase) || pName.Replace("@", "").Equals(fi.name, StringComparison.OrdinalIgnoreCase))
              {
                // Only the first value slot is replaced; any second (range) value is left as
                // configured.
                fi.items[0].value = pValue;

                galrarix.Query.Command.FilterOperator op = galrarix.Query.Library.Filter.GetOperator(pValue); // = < > in
                if (op != galrarix.Query.Command.FilterOperator.None)
                  fi.op = op; // else keep the op configured on the query

                queryFound = true;
                break; // exit for each loop
              }
            }

            if (!queryFound)
            {
              // is this a range named parameter - find the original name and replace the 2nd value in the query parameter compunds           
              foreach (galrarix.Query.Command.FilterItem fi in qi.filter.items)
              {
                // A "_2" suffix targets the second value of a range filter: "date_2" sets the
                // upper value of filter "date", appending it if the filter holds only one value.
                if (pName.Equals(fi.name + "_2", StringComparison.OrdinalIgnoreCase) || pName.Replace("@", "").Equals(fi.name + "_2", StringComparison.OrdinalIgnoreCase))
                {
                  if (fi.items.Count == 1)
                    fi.items.Add(new galrarix.Query.Command.FilterValue(pValue));
                  else
                    fi.items[1].value = pValue;
                  queryFound = true;
                  break; // exit for each loop
                }
              }
            }

            // An unmatched name aborts the whole call, for example "Filter name not found:x. Valid
            // list of names are a, b". Filters already merged stay changed on qi.
            if (!queryFound)
            {
              // could not find this filter in the query definition
              string validNamesMsg = "";
              foreach (galrarix.Query.Command.FilterItem fi in qi.filter.items)
              {
                if (validNamesMsg.Length > 0)
                  validNamesMsg += ", ";
                validNamesMsg = validNamesMsg + fi.name;
              }
              return this._ExecuteErrorReturn(returnXML, "Filter name not found:" + pName + ". Valid list of names are " + validNamesMsg);
            }

          }


        }
        catch (Exception ex)
        {
          // Catches JSON parse failures and any exception thrown while merging, reporting them as
          // invalid filter parameters.
          return this._ExecuteErrorReturn(returnXML, "Invalid filter parameters:" + ex.Message);
        }
      }

      galrarix.Query.Data.Results ds = null;

      // execute the query
      if (context.gateway.query.Execute(context.userSessionID, qi, true, out ds))
      {
        if (returnXML)
          return ds.Transfer().SerializeWriteString();

        string jsonRows = galrarix.Query.Library.Render.ConvertDataSourceToJson(ds, true, useOutputNames ? galrarix.Query.Library.Render.ColumnCodeMode.UseCodes : galrarix.Query.Library.Render.ColumnCodeMode.UseCodes, false, jsonDateFormat, true);

        string jsonHeader = "";
        // Starts at -1 so the first column becomes "f0"; field names are positional in column
        // order.
        int j = -1;
        foreach (galrarix.Query.Data.ColumnItem c in ds.column.items)
        {
          if (jsonHeader.Length > 0)
            jsonHeader += ",\r\n";
          j += 1;
          jsonHeader += "" +
            "{ \"field\": \"f" + j.ToString() + "\", " +
            "\"uniqueCode\": \"" + Library.Strings.JSONEncode(c.uniqueCode) + "\", " +
            "\"caption\": \"" + Library.Strings.JSONEncode(c.caption) + "\", " +
            "\"header\": \"" + Library.Strings.JSONEncode(c.header) + "\", " +
            "\"dataTypeBase\": \"" + c.dataTypeBase.ToString() + "\", " +
            "\"dataType\": \"" + c.dataType.ToString() + "\", " +
            "\"hidden\": " + c.hidden.ToString().ToLower() + ", " +
            "\"showTotal\": \"" + c.showTotal.ToString() + "\", " +
            "\"format\": \"\"," +
            " \"attr\": \"" + Library.Strings.JSONEncode(c.attr.ToString()) + "\" }";
        }
        // Column objects are wrapped into a JSON array for the "columns" property.
        jsonHeader = "[\r\n" + jsonHeader + "\r\n]\r\n";

        // An empty errorMessage marks success; the rows JSON is embedded as rendered.
        string json = "" +
          "{\r\n" +
          "  \"status\": { \"errorMessage\": \"\" } ,\r\n" +
          "  \"columns\":" + jsonHeader + ",\r\n" +
          "  \"rows\":\r\n" + jsonRows + "\r\n" +
          "}\r\n";
        return json;

      }
      // "Error" is used only when the query item carries no status.
      string errorMessage = "Error";
      if (qi.status != null)
        errorMessage = qi.status.message;
      return this._ExecuteErrorReturn(returnXML, errorMessage);
    }



  }
}
