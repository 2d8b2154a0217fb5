/*
 * Opens the gateway's generic lookup window for the filter of a query formula that a given cell
 * feeds, and stores the picked value. Show reads the parameter list of OriginalFormula and finds
 * which parameter points at Reference. ExcelReferenceResolver then turns that position into a
 * filter index and display mode. Show displays the window and writes the result into the
 * LookupValueFrom and LookupValueTo fields of StaticCore.LookupWindow. Reference, OriginalFormula,
 * _command and UnresolvedCommand must be set before Show is called.
 */
using System;
using System.Collections.Generic;
using galrarix.Query.Library;
using galrarix.Query.Command;
using System.Linq;

namespace galrarix.XLAddin
{
    /// <summary>
    /// View manager for the xMDq Gateway lookup
    /// </summary> 
    internal class LookupWindow
    {
        bool _ShowLookupWindow;

        /// <summary>
        /// Used to check for show look up close action - not all are outright "cancel"
        /// </summary>
        public bool ShowLookupWindow
        {
            get
            {
                return _ShowLookupWindow;
            }
            set
            {
                _ShowLookupWindow = value;
                
            }
        }

        /// <summary>
        /// the kind of excel Range  - eg. a cell
        /// </summary>
        public Range Reference;

        /// <summary>
        /// This command is a Filter Candidate - but it is not the ONE
        /// </summary>
        public galrarix.Query.Command.Item _command;

        /// <summary>
        ///  This command is the one to filter
        /// </summary>
        public galrarix.Query.Command.Item UnresolvedCommand;

        public Dictionary<string, QueryParameter> _queryParameters;


        public void Show()
        {
            // Without a gateway nothing is shown and the result fields keep their previous values.
            if (StaticCore.Gateway(true) == null) return;

            Windows.Lookup.Generic w = new Windows.Lookup.Generic(StaticCore.Gateway(true));
            int selectedFilterIndex = -1;
            Windows.Lookup.Generic.DisplayMode displayMode = Windows.Lookup.Generic.DisplayMode.Value;

            // Find the index of the filer this reference is part of
            List<string> ps = ExcelFormulaDeParse.GetParameters(OriginalFormula, Reference.Parent);
            // Stays -1 when no parameter refers to Reference; that value is passed to
            // FindFilterIndex unchanged.
            int skip = -1;
            
            for (int i =0;i<ps.Count;i++)
            {
                try
                {
                    // A parameter that resolves to a workbook name is matched through the range it
                    // refers to. Otherwise its text is read as a range on Reference's own sheet.
                    // In both cases the match compares address strings built with the same
                    // arguments.
                    Name n = Reference.Parent.Parent.Names.Item(ps[i]);
                    if (n!=null)
                    {
                        if (n.RefersToRange.Address(false, false, false) == Reference.Address(false, false, false))
                        {
                            skip = i;
                            break;
                        }

                    }
                    else if (Reference.Parent.Range(ps[i]).Address(false, false, false) == Reference.Address(false, false, false))
                    {
                        skip = i;
                        break;
                    }

                }
                catch (Exception)
                {
                    throw;
                }

            }

            ExcelReferenceResolver.FindFilterIndex(UnresolvedCommand, skip, ref selectedFilterIndex, ref displayMode);

            if (selectedFilterIndex != -1)
            {
                bool selected = w.Display(StaticCore.UserSessionID, _command, selectedFilterIndex, displayMode, false);

                if (selected)
                {
                    string from;
                    string to;
                    string from_itemname;
                    string to_itemname;

                    galrarix.Query.Library.Filter.GetDisplayWindowValues(_command.filter.items[selectedFilterIndex], _command.mode, out from, out to, out from_itemname, out to_itemname);

                    // Value and ValueRange modes take the from item name and other modes take the
                    // to item name; both are stored in LookupValueFrom.
                    if (displayMode == Windows.Lookup.Generic.DisplayMode.Value || displayMode == Windows.Lookup.Generic.DisplayMode.ValueRange)
                        StaticCore.LookupWindow.LookupValueFrom = from_itemname;
                    else
                        StaticCore.LookupWindow.LookupValueFrom = to_itemname;

                }
                else
                {
                    // Cancelling the window, or finding no filter, clears both result fields.
                    StaticCore.LookupWindow.LookupValueFrom = "";
                    StaticCore.LookupWindow.LookupValueTo = "";
                }
            }
            else
            {
                StaticCore.LookupWindow.LookupValueFrom = "";
                StaticCore.LookupWindow.LookupValueTo = "";
            }
        }

        public string LookupValueFrom = "";
        public string LookupValueTo = "";
        public string OriginalFormula="";
    }
}
