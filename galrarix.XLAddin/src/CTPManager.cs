using System;
using System.Collections.Generic;
using galrarix.XLAddin.Forms;
using ExcelDna.Integration.CustomUI;
using galrarix.XLAddin.Types;
using galrarix.Types;
using System.Windows.Forms;

namespace galrarix.XLAddin
{
    internal static class CTPManager
    {
        static CustomTaskPane ctpSlicer = null;
        static CustomTaskPane ctpHier = null;
        static CustomTaskPane ctpSend = null;

        /// <summary>
        /// One pane per workbook, keyed by the workbook GUID, so each open workbook keeps its own
        /// splitter, tree and send panel.
        /// </summary>
        static Dictionary<System.Guid, CustomTaskPane> SlicerCPTs = new Dictionary<System.Guid, CustomTaskPane>();
        static Dictionary<System.Guid, CustomTaskPane> HierCPTs = new Dictionary<System.Guid, CustomTaskPane>();
        static Dictionary<System.Guid, CustomTaskPane> SendCPTs = new Dictionary<System.Guid, CustomTaskPane>();

        public static void RefreshHierCTP(Workbook wb)
        {
            CustomTaskPane ctp;
            if (HierCPTs.TryGetValue(wb.GUID, out ctp))
                (ctp.ContentControl as SheetHierarchyCTPUserControl).UpdateTree();

        }

        public static void RefreshSlicerCTP(Workbook wb)
        {
            CustomTaskPane ctp;
            if (SlicerCPTs.TryGetValue(wb.GUID, out ctp))
                (ctp.ContentControl as SlicerCTPUserControl).RefreshSlicers();
        }
        /// <summary>
        /// Prunes the stored hierarchy first, then redraws the open tree pane so it shows the
        /// removed branch gone.
        /// </summary>
        public static void PruneTree(Workbook wb, System.Guid ParentGUID, SheetSplit SheetAction)
        {
            SheetHierarchyCTPUserControl.PruneTree(wb, ParentGUID, SheetAction.UniqueKey);

            CustomTaskPane ctp;
            if (HierCPTs.TryGetValue(wb.GUID, out ctp))
                (ctp.ContentControl as SheetHierarchyCTPUserControl).UpdateTree();
        }
        public static void EnableHierarchyEvents(Workbook wb, bool enable)
        {
            CustomTaskPane ctp;
            if (HierCPTs.TryGetValue(wb.GUID, out ctp))
                (ctp.ContentControl as SheetHierarchyCTPUserControl).SetupEventHandler(enable);
        }

        /// <summary>
        /// Deleting an already closed pane can throw; errors are ignored, and the entry is removed
        /// from HierCPTs before the delete.
        /// </summary>
        public static void CloseTreePane(Workbook wb)
        {
            try
            {
                CustomTaskPane ctp;
                if (HierCPTs.TryGetValue(wb.GUID, out ctp))
                {
                    HierCPTs.Remove(wb.GUID);
                    ctp.Delete();
                }

            }
            catch { }
        }

        public static void ShowSlicerCTP()
        {
            // Below version 15 the lookup is skipped and the last shown pane is reused whatever
            // workbook is active.
            if (StaticCore.Excel.Version >= 15.0)
            {
                if (SlicerCPTs.ContainsKey(StaticCore.Excel.ActiveWorkbook.GUID))
                {
                    ctpSlicer = SlicerCPTs[StaticCore.Excel.ActiveWorkbook.GUID];
                    try
                    {
                        // Reading Title is only a probe: if the pane was closed or its window
                        // destroyed, the access throws and the pane is recreated below.
                        string s = ctpSlicer.Title;
                    }
                    catch (Exception)
                    {
                        // The stale entry is dropped from SlicerCPTs, so the Add in the creation
                        // branch can register the new pane for this workbook.
                        SlicerCPTs.Remove(StaticCore.Excel.ActiveWorkbook.GUID);
                        ctpSlicer = null;
                    }
                }
                else
                    ctpSlicer = null;
            }

            if (ctpSlicer == null)
            {
                // Create the custom pane UserControl.
                try
                {
                    //this is added cause at start up seem that the langugage class is not reeady
                    //yet and the Create function genereate an error
                    //I need to make sure that the langauge class is ready
                    StaticCore.LanguageClassCheck();
                    ctpSlicer = CustomTaskPaneFactory.CreateCustomTaskPane(typeof(SlicerCTPUserControl), StaticCore.LanguageTextDefGet("Splitter", "Splitter"));

                    (ctpSlicer.ContentControl as SlicerCTPUserControl)._Workbook = StaticCore.Excel.ActiveWorkbook;
                    //Default Position
                    ctpSlicer.DockPosition = MsoCTPDockPosition.msoCTPDockPositionLeft;

                    //Events
                    ctpSlicer.DockPositionStateChange += new CustomTaskPaneEvents_DockPositionStateChangeEventHandler(ctp_DockPositionStateChange);
                    ctpSlicer.VisibleStateChange += new CustomTaskPaneEvents_VisibleStateChangeEventHandler(ctp_VisibleStateChange);

                    //Set Width
                    string s = "";
                    galrarix.Library.WinRegistry.RegFind(galrarix.Library.WinRegistry.RegCatetory.HKEY_CURRENT_USER, @"Software\Jalranex\",
                                "SlicerCTPUserControl_Width", out s, "200");
                    // The width comes from the registry with a default of 200; a value that does
                    // not fit in a short throws here, before the pane is registered.
                    ctpSlicer.Width = System.Convert.ToInt16(s);


                    // Registering before showing means a failure in RefreshSplits still leaves the
                    // pane mapped to this workbook.
                    SlicerCPTs.Add(StaticCore.Excel.ActiveWorkbook.GUID, ctpSlicer);
                    ctpSlicer.Visible = true;

                    (ctpSlicer.ContentControl as SlicerCTPUserControl).RefreshSplits(new galrarix.XLAddin.Worksheet(StaticCore.Excel.ActiveSheet));
                }
                catch (Exception exp)
                {
                    // Rethrowing this way resets the stack trace to this method.
                    throw exp;
                }
            }
            else
                ctpSlicer.Visible = true;
        }


        /// <summary>
        /// Keeps the hosted control's visibility in step with the pane's.
        /// </summary>
        private static void ctp_VisibleStateChange(CustomTaskPane CustomTaskPaneInst)
        {
            (CustomTaskPaneInst.ContentControl as System.Windows.Forms.UserControl).Visible = CustomTaskPaneInst.Visible;
        }

        /// <summary>
        /// Only the tree pane's dock position is persisted, as a custom property on its workbook;
        /// the splitter and send panes raise this event without effect.
        /// </summary>
        private static void ctp_DockPositionStateChange(CustomTaskPane CustomTaskPaneInst)
        {
            if (CustomTaskPaneInst.ContentControl is SheetHierarchyCTPUserControl)
            {
                Workbook wb = (CustomTaskPaneInst.ContentControl as SheetHierarchyCTPUserControl).Workbook;
                if (wb == null)
                    wb = StaticCore.Excel.ActiveCell.Parent.Parent;

                wb.SetCustomProperty("mdTreeViewDockingPosition", CustomTaskPaneInst.DockPosition);
            }

        }

        public static void ShowHierCTP()
        {
            if (StaticCore.Excel.Version >= 15.0)
            {
                if (HierCPTs.ContainsKey(StaticCore.Excel.ActiveWorkbook.GUID))
                {
                    ctpHier = HierCPTs[StaticCore.Excel.ActiveWorkbook.GUID];
                    try
                    {
                        string s = ctpHier.Title;
                    }
                    catch (Exception)
                    {
                        // As in the splitter and send probes, the dead tree pane is also dropped
                        // from the map, so the Add further down does not hit a duplicate key.
                        HierCPTs.Remove(StaticCore.Excel.ActiveWorkbook.GUID);
                        ctpHier = null;
                    }
                }
                else
                    ctpHier = null;
            }

            if (ctpHier == null)
            {
                // Create the custom pane UserControl.
                try
                {
                    //this is added cause at start up seem that the langugage class is not reeady
                    //yet and the Create function genereate an error
                    //I need to make sure that the langauge class is ready
                    StaticCore.LanguageClassCheck();
                    ctpHier = CustomTaskPaneFactory.CreateCustomTaskPane(typeof(SheetHierarchyCTPUserControl), StaticCore.LanguageTextDefGet("Tree", "Tree"));
                    (ctpHier.ContentControl as SheetHierarchyCTPUserControl).Workbook = StaticCore.Excel.ActiveWorkbook;

                    //Default Position
                    MsoCTPDockPosition dp = MsoCTPDockPosition.msoCTPDockPositionRight;
                    // Restores the dock position saved by ctp_DockPositionStateChange; an empty or
                    // missing property keeps the right side default.
                    string s = StaticCore.Excel.ActiveWorkbook.GetCustomProperty("mdTreeViewDockingPosition") as string;
                    if (!string.IsNullOrEmpty(s))
                        dp = (MsoCTPDockPosition)System.Convert.ToInt16(s);
                    ctpHier.DockPosition = dp;


                    //Events
                    ctpHier.DockPositionStateChange += new CustomTaskPaneEvents_DockPositionStateChangeEventHandler(ctp_DockPositionStateChange);
                    ctpHier.VisibleStateChange += new CustomTaskPaneEvents_VisibleStateChangeEventHandler(ctp_VisibleStateChange);

                    HierCPTs.Add(StaticCore.Excel.ActiveWorkbook.GUID, ctpHier);

                    ctpHier.Visible = true;
                    (ctpHier.ContentControl as SheetHierarchyCTPUserControl).UpdateTree();
                }
                catch (Exception exp)
                {
                    throw exp;
                }
            }
            else
                ctpHier.Visible = true;
        }


        public static void ShowSendCTP()
        {
            if (StaticCore.Excel.Version >= 15.0)
            {
                if (SendCPTs.ContainsKey(StaticCore.Excel.ActiveWorkbook.GUID))
                {
                    ctpSend = SendCPTs[StaticCore.Excel.ActiveWorkbook.GUID];
                    try
                    {
                        string s = ctpSend.Title;
                    }
                    catch (Exception)
                    {
                        SendCPTs.Remove(StaticCore.Excel.ActiveWorkbook.GUID);
                        ctpSend = null;
                    }
                }
                else
                    ctpSend = null;
            }

            if (ctpSend == null)
            {
                // Create the custom pane UserControl.
                try
                {
                    //this is added cause at start up seem that the langugage class is not reeady
                    //yet and the Create function genereate an error
                    //I need to make sure that the langauge class is ready
                    StaticCore.LanguageClassCheck();
                    // The send pane gets no workbook assigned; its list is filled by UpdateList
                    // after it is shown.
                    ctpSend = CustomTaskPaneFactory.CreateCustomTaskPane(typeof(Send), StaticCore.LanguageTextDefGet("EmailSend", "Send Email"));

                    //Default Position
                    ctpSend.DockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
                    //Events
                    ctpSend.DockPositionStateChange += new CustomTaskPaneEvents_DockPositionStateChangeEventHandler(ctp_DockPositionStateChange);
                    ctpSend.VisibleStateChange += new CustomTaskPaneEvents_VisibleStateChangeEventHandler(ctp_VisibleStateChange);
                    SendCPTs.Add(StaticCore.Excel.ActiveWorkbook.GUID, ctpSend);
                    ctpSend.Visible = true;
                    (ctpSend.ContentControl as Send).UpdateList();
                }
                catch (Exception exp)
                {
                    throw exp;
                }
            }
            else
                ctpSend.Visible = !ctpSend.Visible;
        }

    }
}
