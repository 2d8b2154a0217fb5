/*
 * Serves the Excel export of a published query as an HTTP response stream. The request is first
 * resolved by Library.QueryDetailsGet. Any status other than Ok becomes an error page, a sign-in
 * check or an access-code prompt. An Ok status picks either the spreadsheet renderer or the legacy
 * one.
 */
using galrarix.Library;
using galrarix.Query.Library;
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace galrarix.Service.Contract
{
    public partial class HostRest
    {
        /// <summary>
        /// Calls TableExcel and nothing else, so both endpoints give the same response for the same
        /// request.
        /// </summary>
        public Stream TableExcel2()
        {
            return TableExcel();
        }

        public Stream TableExcel()
        {
            RestQueryDetails restQueryDetails = new RestQueryDetails(_sessionList);
            try
            {
                WebOperationContext.Current.OutgoingResponse.ContentType = "text/html";

                //get query details
                switch (Library.QueryDetailsGet(_core, restQueryDetails, true, true))
                {
                    // Each status except Ok returns its own page. Both access-code cases call
                    // _UserAccessCode, and its second argument is true only for the two-factor
                    // case.
                    case Library.QueryDetailsStatus.InvalidQuery: return MessageError(restQueryDetails.errorMessage, "");
                    case Library.QueryDetailsStatus.SignInRequired: return UserSessionCheck(_core, restQueryDetails.baseURL, restQueryDetails.security);
                    case Library.QueryDetailsStatus.AccessCodeRequired: return _UserAccessCode(restQueryDetails.languageCode, false, restQueryDetails.publishItem.title);
                    case Library.QueryDetailsStatus.TwoFactorCodeRequired: return _UserAccessCode(restQueryDetails.languageCode, true, restQueryDetails.publishItem.title);
                    // Any status not matched by a case above gets the same error page as
                    // InvalidQuery.
                    default: return MessageError(restQueryDetails.errorMessage, "");
                    case Library.QueryDetailsStatus.Ok:
                        string spreadsheetPath = Core.environment.directory.resources + @"\apps\kendo-excel\";
                        // The spreadsheet renderer is used only when all three checks pass: excel
                        // output is active, it is not flagged legacy, and the kendo-excel folder
                        // exists under the resources directory. If any one fails, the legacy
                        // renderer answers.
                        if (restQueryDetails.publishItem.excel.Active() && !restQueryDetails.publishItem.excel.isLegacy && galrarix.Library.Files.FolderExists(spreadsheetPath))
                        {
                            return _TableSpreadsheet(restQueryDetails);
                        }
                        else
                        {
                            return _TableExcelLegacy(restQueryDetails);
                        }
                }
            }
            catch (Exception ex) { return MessageError("Error occurred during TableExcel ", ex.Message); }
        }
    }
}
