/*
 * Carries out a drill-through defined by a DrillItem on a query. A Link drill resolves a URL from
 * the query and drill item and opens it through the shell. Any other drill builds a sub-query and
 * shows it: inside the parent preview through DrillAdd, in a new preview window, or, when the
 * drill names a split filter, in a window over a split list from the gateway. Windows are shown
 * non-modally, and errors are logged with the drill code and the resolved URL.
 */
using galrarix.Gateway;
using galrarix.Query.Split;
using galrarix.Query.Command;
using galrarix.Query.Library;
using galrarix.Types;
using System;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    public partial class QueryDrillThroughLaunch
    {
        #region -- Class Variables --
        public bool usePreviewWindow;
        public Gateway.Main _gateway;
        public Guid _userSessionID;
        public galrarix.Query.Command.Item _queryItem;
        public galrarix.Query.Command.DrillItem _drillItem;
        /// <summary>
        /// When set, a plain drill is added to this existing preview instead of opening a new
        /// window.
        /// </summary>
        public QueryPreviewSplit _queryPreviewSplitParent;

        #endregion

        #region -- Constructors --

        public QueryDrillThroughLaunch(Gateway.Main gateway, Guid userSessionID, galrarix.Query.Command.Item queryItem, DrillItem drillItem, QueryPreviewSplit queryPreviewSplitParent)
        {
            _gateway = gateway;
            _userSessionID = userSessionID;
            _queryItem = queryItem;
            _drillItem = drillItem;
            _queryPreviewSplitParent = queryPreviewSplitParent;
        }

        #endregion

        #region -- Methods --
        public void Show()
        {
            this.Show(null);
        }

        public void Show(IWin32Window parentHwnd)
        {
            // Declared outside the try so the error log can include whatever URL was resolved
            // before a failure.
            string fixedLinkUrl = "";
            try
            {
                if (_drillItem.contentType == galrarix.Query.Command.DrillItem.ContentType.Link)
                {
                    //   Type of DrillThrough
                    //   1)   Link base to another link
                    //   2)   Link base to another service link

                    //   Type of communication
                    //   A)   Push filter
                    //   Read static url



                    #region -- Drill Through - LinkOut via URL --

                    bool isSameRestService = false;
                    // The link counts as the same REST service when its base starts with "/",
                    // contains "http" in any case, or contains the {*Service.Rest.Address}
                    // placeholder.
                    if (_drillItem.linkUrlBase.StartsWith("/") || _drillItem.linkUrlBase.ToLower().Contains("http") || _drillItem.linkUrlBase.Contains("{*Service.Rest.Address}"))
                    {
                        isSameRestService = true;
                    }

                    // Resolves the link from the query and drill item against the query's service
                    // REST base.
                    fixedLinkUrl = galrarix.Query.Library.Filter.PrepareForDrillThroughLink(_queryItem, _drillItem, this._gateway.GetServiceRestUrlBase(_queryItem), false, isSameRestService);

                    // A relative result is turned into an absolute URL by putting the service REST
                    // base in front of it.
                    if (fixedLinkUrl.StartsWith("/"))
                    {
                        isSameRestService = true;
                        fixedLinkUrl = this._gateway.GetServiceRestUrlBase(_queryItem) + fixedLinkUrl;
                    }

                    // If the URL still contains "{%" and the query is in Detail mode, the query is
                    // run, its first row's values are copied into the outputs, and the link is
                    // resolved again.
                    if (fixedLinkUrl.Contains("{%"))
                    {
                        if (_queryItem.mode == galrarix.Query.QueryMode.Detail || _queryItem.mode == galrarix.Query.QueryMode.Detail)
                        {
                            isSameRestService = false;
                            if (_drillItem.linkUrlBase.StartsWith("/") || _drillItem.linkUrlBase.ToLower().Contains("http") || _drillItem.linkUrlBase.Contains("{*Service.Rest.Address}"))
                            {
                                isSameRestService = true;
                            }

                            // Provide from data for extreme case where no firm y assigned
                            galrarix.Query.Data.Results results;
                            if (this._gateway.query.Execute(_userSessionID,_queryItem, true, out results))
                            {
                                int q = -1;
                                // q counts only visible outputs, so each one gets the cell at its
                                // visible position. Example: with outputs A, hidden B and C, A
                                // gets cell 0 and C gets cell 1. An empty result makes the index
                                // throw, which the outer catch logs.
                                foreach (galrarix.Query.Command.OutputItem item in _queryItem.output.items)
                                {
                                    if (item.hidden) continue;
                                    q++;
                                    item.tag = results.row.items[0].cell[q].value;
                                }
                            }

                            // This second resolution sees the values stored in each output's tag.
                            fixedLinkUrl = galrarix.Query.Library.Filter.PrepareForDrillThroughLink(_queryItem, _drillItem, this._gateway.GetServiceRestUrlBase(_queryItem), false, isSameRestService);

                            if (fixedLinkUrl.StartsWith("/"))
                            {
                                isSameRestService = true;
                                fixedLinkUrl = this._gateway.GetServiceRestUrlBase(_queryItem) + fixedLinkUrl;
                            }

                        }
                    }

                    galrarix.Library.Misc.Shell(fixedLinkUrl, "", "", false, 200);
                    #endregion
                }
                else
                {
                    galrarix.Query.Command.Item itemDrillThroughSub;

                    #region -- Drill Through - Preview via Split --
                    // Prepare the item and filter
                    itemDrillThroughSub = Filter.PrepareForDrillThrough(_queryItem, _drillItem);
                    // The window title comes from the drill title; a titleReport that resolves to
                    // non-blank text replaces it.
                    string title = Filter.DrillThroughResolve(_drillItem.title, _queryItem, _drillItem, this._gateway.GetServiceRestUrlBase(itemDrillThroughSub), false);
                    // Update Title to represent the user 
                    if (_drillItem.titleReport.Trim().Length > 0)
                    {
                        string t1 = Filter.DrillThroughResolve(_drillItem.titleReport, _queryItem, _drillItem, this._gateway.GetServiceRestUrlBase(itemDrillThroughSub), false);
                        if (t1.Trim().Length > 0) title = t1;
                    }

                    // Normal Drill - No Split
                    if (_drillItem.SplitOnFilterNameGet().Length == 0)
                    {
                        if (this._queryPreviewSplitParent != null)
                        {
                            // Reuses the parent preview window rather than opening a new one, then
                            // returns.
                            this._queryPreviewSplitParent.DrillAdd(itemDrillThroughSub, title, null);
                        }
                        else
                        {
                            QueryPreviewSplit queryWindow = new QueryPreviewSplit(this._gateway, this._userSessionID, itemDrillThroughSub, title, true, null);

                            if (parentHwnd != null) queryWindow.Show(parentHwnd);
                            else queryWindow.Show();
                        }
                        return;
                    }

                    // Drill - with Split as per Report Filters
                    galrarix.Query.Split.List drillSplitList = this._gateway.query.SplitListGet(_userSessionID,_queryItem, _drillItem, title, "");
                    // A non-empty errorMessage on the split list is logged and no window opens.
                    if (drillSplitList.errorMessage.Length > 0)
                    {
                        galrarix.Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, drillSplitList.errorMessage);
                        return;
                    }

                    {
                        QueryPreviewSplit splitThree = new QueryPreviewSplit(this._gateway, this._userSessionID, drillSplitList, title, true, null);

                        if (parentHwnd != null) splitThree.Show(parentHwnd);
                        else splitThree.Show();
                    }

                    #endregion
                }
            }
            catch (Exception e1)
            {
                // The log names the drill code and the URL; the URL is empty unless the failure
                // happened after the link was resolved.
                galrarix.Debug.Log.ShowError(System.Reflection.MethodBase.GetCurrentMethod().ReflectedType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e1.Message + "\r\nDrill Code:" + _drillItem.code + " Link:" + fixedLinkUrl);
            }

        }
        #endregion
    }
}
