/*
 * Runs a web-page list query, either once through _SystemWebPageListExecute2 or, when the
 * /Repeater filter has an active subquery, once per repeater value. In the repeater path a cloned
 * query has its URL rewritten for each value and is run through a Process. Rows from later passes
 * are appended to the first non-empty result. Consecutive empty results count toward an abort
 * limit. The out flag reports whether the repeater path was taken.
 */
using System;
using galrarix.Library;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Query.Data;
using galrarix.Query.Status;


namespace galrarix.Query
{
	public partial class ProcessSystem
    {
        /// <summary>
        /// Convenience overload for callers that do not need to know whether the repeater path ran.
        /// </summary>
        public bool _SystemWebPageListExecute(Guid userSessionID, Command.Item queryItem, MainDetails queryMainDetails)
        {
	        bool repeatSoDataSetDone;
	        return _SystemWebPageListExecute(userSessionID, queryItem, queryMainDetails, out repeatSoDataSetDone);
        }
        public bool _SystemWebPageListExecute(Guid userSessionID, Command.Item queryItem, MainDetails queryMainDetails, out bool repeatSoDataSetDone)
		{
            repeatSoDataSetDone = false;

			#region process

			FilterItem fi, fiAbortCnt, fiUrl;

			// Both paths need /UrlLink, so a query without it fails here with InvalidFilterValue
			// status.
			if (!queryItem.filter.FindCodePath("/UrlLink", out fiUrl))
			{
                queryItem.status = new galrarix.Query.Status.Item(Status.Category.InvalidFilterValue, "", "Missing URL", "");
				return false;
			}

            // Repeater...
            int abortCnt = 0, abortLimit = 50;
            if (queryItem.filter.FindCodePath("/RepeaterAbort", out fiAbortCnt))
            {
                abortLimit = galrarix.Library.Data.ValInt(fiAbortCnt.items[0].value);
                // A zero or negative setting becomes 1, so the loop stops at the first empty
                // result unless a non-empty result came just before it.
                if (abortLimit <= 0) abortLimit = 1;
            }
            if (queryItem.filter.FindCodePath("/Repeater", out fi) && fi.attributes.SubQueryActive())
            {
				// issue http request for each repeater entry...

                repeatSoDataSetDone = true;
				var repeaterItem = queryItem.Clone(false);

                // update url
                repeaterItem.filter.FindCodePath("/UrlLink", out fiUrl);
                string url = fiUrl.items[0].value.ToString();

				//special case custom and resources
                if (url.StartsWith("_Custom="))
                    url = url.Replace("_Custom=", Core.environment.directory.metaData + @"Custom\");
                else if (url.StartsWith("_Resources="))
					url = url.Replace("_Resources=", Core.environment.directory.resources);
                else if (url.StartsWith("_ClientSettings="))
                    url = url.Replace("_ClientSettings=", Core.environment.directory.clientSettings);

                string repeatOriginal = fi.items[0].value.ToString();
                // For a repeater filter named Name the tag is "{@Name}", which marks where each
                // value goes in the URL.
                string repeatTag = "{@" + fi.name + "}";

                if (!url.Contains(repeatTag))
                {
					if (url.Contains("<in>")) url = url.Replace("<in>", repeatTag);
					if (url.Contains("<ALL>")) url = url.Replace("<ALL>", repeatTag);

					// The literal first repeater value is turned into the tag only when it is
					// longer than 2 characters. For example, with first value "ABC", "x?id=ABC"
					// becomes "x?id={@Name}".
					if (repeatOriginal.Length > 2 && url.Contains(repeatOriginal)) 
						url = url.Replace(repeatOriginal, repeatTag);
                }

				//update repeated query
				FilterItem fiEmpty;
				repeaterItem.filter.FindCodePath("/Repeater", out fiEmpty);
				fiEmpty.attributes.subQuery = null;
				fiEmpty.items.Clear();
				fiEmpty.items.Add(new FilterValue(""));
				fiEmpty.codePath = "/__sysFldString";

                Process p = new Process(_core);

                Results allRes = null;
                foreach (FilterValue fv in fi.items)
                {
                    string urlValue = url;

                    if (urlValue.Contains(repeatTag))
                    {
                        //is it html
                        if (fv.value.Contains("http") || (fv.value.Contains("&") && fv.value.Contains("=")))
                            urlValue = url.Replace(repeatTag, fv.value.ToString());
                        else
                            urlValue = url.Replace(repeatTag, Strings.UrlEncode(fv.value.ToString()));
                    }
                    else
                        urlValue += Strings.UrlEncode(fv.value.ToString());

                    fiUrl.items[0].value = urlValue;

                    Results res = null;
                    fiEmpty.items[0].value = fv.value; // update original value for filter
					fiEmpty.op = FilterOperator.Equal;
                    if (p.Execute(userSessionID, repeaterItem, true, out res))
                    {
                        // Empty results seen before the first non-empty one still count toward the
                        // abort limit.
                        if (allRes == null)
                        {
                            if (res != null && res.row != null && res.row.items.Count > 0)
                            {
                                allRes = res;
                                abortCnt = 0;
                            }
                            
                            if (res != null && res.row != null && res.row.items.Count == 0)
                            {
                                abortCnt++;
                                if (abortCnt >= abortLimit) break;
                            }

							//check for validation run... run with one data set only
							if (queryItem.options != null && queryItem.options.hints.Contains("<ValidationRequiresExecute>"))
							{
								if (allRes != null)
									queryMainDetails.dataResults = allRes;
								return true;
							}

                            // Skips the append below, because res has just become allRes.
                            continue;
                        }

                        if (res != null && res.row != null && res.row.items.Count > 0)
                        {
                            abortCnt = 0;
                            //add to one larger data set
                            foreach (RowItem rowItem in res.row.items)
                                allRes.row.Add(rowItem);
                        }
                        else if (res != null && res.row != null && res.row.items.Count == 0)
                        {
                            abortCnt++;
                            if (abortCnt >= abortLimit) break;
                        }
                    }
                    else
                    {
                        // Any failed execution copies the clone's status and returns false, and
                        // the rows gathered so far are dropped.
                        queryItem.status = repeaterItem.status;
                        return false;
                    }
                }

                // If every pass was empty, dataResults is left untouched but the method still
                // returns true.
                if (allRes != null)
                    queryMainDetails.dataResults = allRes;

                return true;
            }
            return _SystemWebPageListExecute2(userSessionID, queryItem, queryMainDetails);
        }

#endregion

    }
}
