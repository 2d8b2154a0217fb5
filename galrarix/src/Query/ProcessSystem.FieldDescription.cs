/*
 * Replaces a session's state values under a given prefix with ones built from a tab-separated list
 * of name_caption entries. Old entries whose code starts with the prefix are removed first, then
 * each entry is added as prefix plus name.
 */
using galrarix;
using galrarix.Eval;
using galrarix.Library;
using galrarix.Query.Command.Objects;
using galrarix.Schema.State;
using galrarix.Types;
using Newtonsoft.Json;
using System;

namespace galrarix.Query
{
    public partial class ProcessSystem
    {
        private void _SystemFieldDescriptionStateSet(String stateValueNamePrefix, Guid userSessionID, galrarix.Query.Command.Item queryItem, galrarix.Query.Command.Objects.MainDetails queryMainDetails, String cacheOutputCaptions)
        {
            // Exceptions are caught and ignored, so a failure part way keeps whatever removals and
            // additions already happened.
            try
            {
                // Walks backwards so RemoveAt does not shift the indexes of items still to be
                // checked.
                for (int i = queryMainDetails.userSessionProductItem.stateValues.items.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        if (queryMainDetails.userSessionProductItem.stateValues.items[i].code.StartsWith(stateValueNamePrefix))
                        {
                            queryMainDetails.userSessionProductItem.stateValues.RemoveAt(i);
                        }
                    }
                    catch
                    {
                    }
                }

                // Example: "Qty_Quantity\tCost_" gives Qty captioned Quantity and Cost with an
                // empty caption.
                String[] cacheOutputCaptionsSplit = cacheOutputCaptions.Split('\t');
                String cacheOutputName;
                String cacheOutputCaption;

                foreach (String cacheOutputCaptionsItem in cacheOutputCaptionsSplit)
                {
                    // Empty pieces, such as from a trailing tab, are skipped.
                    if (cacheOutputCaptionsItem.Length > 0)
                    {
                        cacheOutputName = cacheOutputCaptionsItem.MidZ(0, cacheOutputCaptionsItem.IndexOf("_"));
                        cacheOutputCaption = cacheOutputCaptionsItem.MidZ(cacheOutputCaptionsItem.IndexOf("_") + 1, cacheOutputCaptionsItem.Length);
                        // A blank caption, as for Cost above, falls back to the name itself.
                        if (cacheOutputCaption.TrimEnd().Length == 0) cacheOutputCaption = cacheOutputName;

                        queryMainDetails.userSessionProductItem.stateValues.Add(new galrarix.Schema.State.Item(stateValueNamePrefix + cacheOutputName, cacheOutputCaption));
                    }
                }
            }
            catch
            {
            }
        }
    }
}
