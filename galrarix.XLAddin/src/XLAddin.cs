/*
 * Hooks the add-in into Excel through Excel-DNA. AutoOpen builds the command-bar menus and
 * context-menu entries from an XML string, attaches picture masks and copies ribbon settings into
 * Functions. AutoClose removes the same menus and disposes StaticCore. Button tags carry a prefix
 * plus a mask resource name, which AutoOpen later splits to set each mask. AutoOpen returns at
 * once when Functions.PreventMultipleReentry returns true, and marks its end with
 * UpdatePreventMultipleReentry.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Versioning;
using System.Security.Permissions;

using galrarix.XLAddin;
using ExcelDna.Integration;
using ExcelDna.Integration.CustomUI;
using galrarix.Gateway;
using galrarix.Debug;
using galrarix.XLAddin.Types;
using galrarix.Types;
using System.Runtime.Serialization.Formatters;
using galrarix.Library;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Engine;


using Action = System.Action;

namespace galrarix.XLAddin
{
    internal class XLAddin : IExcelAddIn
    {
		/// <summary>
		/// Set in AutoOpen so that AutoClose resets the gateway only when one was obtained.
		/// </summary>
		private galrarix.Gateway.Main _gateway;

        /// <summary>
        /// Builds one commandBars XML document and passes it to
        /// ExcelCommandBarUtil.LoadCommandBars, with LoadImage as the image loader. Any error is
        /// swallowed and AutoOpen carries on.
        /// </summary>
        public void LoadMenuFromString()
        {
            try
            {
                // Each tag is the prefix, a colon and the mask resource name. AutoOpen splits on
                // ':' and uses the mask only when exactly two parts result, so resource names must
                // not contain a colon.
                string addin1xml = @"    
<button caption='Query Manager' onAction='queryManagerUI' image='galrarix.XLAddin.Resources.iQuery Manager.ico' tag='JALRANEX:galrarix.XLAddin.Resources.iQuery Manager Mask.ico' ></button>
<button caption='Value Formula' onAction='createGetValueFormulaUI' image='galrarix.XLAddin.Resources.iValue Formula.ico' tag='JALRANEX:galrarix.XLAddin.Resources.iValue Formula Mask.ico' ></button> 
<button caption='Table Formula' onAction='createQueryTableFormula' image='galrarix.XLAddin.Resources.Table.ico' tag='JALRANEX:galrarix.XLAddin.Resources.TableMask.ico'></button> 
<button caption='Recalculate Range' onAction='mdRecalcSelectionRange' image='galrarix.XLAddin.Resources.table_replace.ico' tag='JALRANEX:galrarix.XLAddin.Resources.table_replaceMask.ico'></button> 
<button caption='Recalculate Worksheet' onAction='mdRecalcActiveWorksheet' image='galrarix.XLAddin.Resources.Refresh.ico' tag='JALRANEX:galrarix.XLAddin.Resources.RefreshMask.ico'></button> 
<button caption='Detach Formulas' onAction='mdConvertmdFormulaToValueWithPrompt' image='galrarix.XLAddin.Resources.table_connection.ico' tag='JALRANEX:galrarix.XLAddin.Resources.table_connectionMask.ico'></button> 
<button caption='Drilldown' onAction='mdDrilldown' image='galrarix.XLAddin.Resources.Drilldown.ico' tag='JALRANEX:galrarix.XLAddin.Resources.DrilldownMask.ico'></button> 
<button caption='Solutions' onAction='mdSolutions' image='galrarix.XLAddin.Resources.iSolutions.ico' tag='JALRANEX:galrarix.XLAddin.Resources.iSolutions Mask.ico'></button> 
<button caption='Edit Button/Table Bindings' onAction='mdEditButtonTableBindingsUI' image='galrarix.XLAddin.Resources.gear.ico' tag='JALRANEX:galrarix.XLAddin.Resources.gearMask.ico'></button> 

<button caption='Protect All Worksheets' onAction='mdProtectAllWorksheets' ></button> 
<button caption='Unprotect All Worksheets' onAction='mdUnProtectAllWorksheets' ></button> 

<button caption='Clear Unlocked Cells - Range' onAction='mdClearUnlockedCells' ></button> 
<button caption='Clear Unlocked Cells - Sheet' onAction='mdClearUnlockedCellsSheet' ></button> 

<button caption='Convert To Delayed Formula' onAction='mdConvertToDelayed' ></button> 
<button caption='Convert From Delayed Formula' onAction='mdConvertFromDelayed' ></button> 

<button caption='Logoff' onAction='mdRestartEngine' image='galrarix.XLAddin.Resources.iRestart Logoff-Logon.ico' tag='JALRANEX:galrarix.XLAddin.Resources.iRestart Logoff-Logon Mask.ico'></button> 
";

                string addinx = @addin1xml;
                // Wraps the full button set in a popup titled with the add-in library's name.
                string addin = "<popup caption='" + DnaLibrary.CurrentLibrary.Name + "'>" + addinx + "</popup>";

				// A short recalculation set added after the popup in each context menu, including
				// Recalculate Workbook, which the main list lacks.
				string addin2 = @"
<button caption='Recalculate Range' onAction='mdRecalcSelectionRange'  image='galrarix.XLAddin.Resources.table_replace.ico' tag='JALRANEX:galrarix.XLAddin.Resources.table_replaceMask.ico' ></button>
<button caption='Recalculate Worksheet' onAction='mdRecalcActiveWorksheet'  image='galrarix.XLAddin.Resources.Refresh.ico' tag='JALRANEX:galrarix.XLAddin.Resources.RefreshMask.ico'></button>
<button caption='Recalculate Workbook' onAction='mdRecalcActiveWorkbook'  ></button>";

                string start = @"
    <!-- CommandBars Fallback for Excel version pre-2007, interpreted by ExcelDna (I just made up the namespace for future versioning) -->
    <commandBars xmlns='http://schemas.excel-dna.net/office/2003/01/commandbars' >";

				// On versions below 12.0, the popup also goes on the worksheet menu bar.
				if(StaticCore.Excel.Version < 12.0) //Only add to the WS menu for versions before excel 2007
                    start = start + "<commandBar tag='JALRANEX' name='Worksheet Menu Bar'> "+addin+"</commandBar>";


                // Menus that receive the popup; the last entry stands for a toolbar named after
                // the library rather than a context menu.
                List<string> contextMenuItems=new List<string>();
                contextMenuItems.Add("Cell");
                contextMenuItems.Add("List Range Popup");
                contextMenuItems.Add("Excel Control");
				contextMenuItems.Add(DnaLibrary.CurrentLibrary.Name + " toolbar");
                

                foreach (string contextMenuItem in contextMenuItems)
                {
                    try
                    {


                        // The toolbar gets the bare buttons instead of the popup, and only on
                        // versions below 12.0; other versions get no toolbar at all.
                        if (contextMenuItem.EndsWith("toolbar")) //we need a special case here
                        {
							if(StaticCore.Excel.Version < 12.0) //Only add in excel 2000 and 2003 add the toolbar
							{
								// Renames every caption attribute to tooltiptext, so toolbar
								// buttons carry their captions as tooltip text; the tag and image
								// attributes stay.
								start = start + "<commandBar position='msoBarTop'  tag='JALRANEX' name='" + contextMenuItem + "'> " + addinx.Replace(" caption='", " tooltiptext='");
								start = start + "</commandBar>";
							}
                        }
                        else
                        {
                            start = start + "<commandBar tag='JALRANEX' name='" + contextMenuItem + "'> " + addin;
                            start = start + addin2;
                            start = start + "</commandBar>";
                        }
                    }
                    catch
                    {
                    }
                }
                start = start + "</commandBars>";
                ExcelCommandBarUtil.LoadCommandBars(start, LoadImage);

            }
            catch(Exception) {}

            

        }

        /// <summary>
        /// Loads a bitmap from the assembly resources by name, or returns null when the resource is
        /// missing or any step throws.
        /// </summary>
        public Bitmap LoadImage(string imageId)
        {
            try
            {
                Image img = CommandBarHelper.GetAssemblyImage(imageId);
                if (img == null)
                    return null;

                Bitmap bmp = new Bitmap(img);

                // The colour of the top-left pixel becomes transparent, so each icon's background
                // colour must be in that corner.
                bmp.MakeTransparent(bmp.GetPixel(0, 0));
                return bmp;
            }
            catch (Exception) { }

            return null;

        }

        // Excel Dna will call AutoOpen when the add-in is first loaded.
        void IExcelAddIn.AutoOpen()
        {
            if (Functions.PreventMultipleReentry("AutoOpen"))
                return;

            //Save out and then restore the clipboard because visual styles slightly corrupt it - see http://support.microsoft.com/default.aspx?scid=kb;en-us;816934


            try
            {
                // Registered first, so errors raised later anywhere in the AppDomain reach
                // CurrentDomain_UnhandledException.
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

                Dictionary<string, object> oClipboardValues = new Dictionary<string, object>();

                try
                {
                    IDataObject iData = Clipboard.GetDataObject();
                    string[] sFormats = iData.GetFormats(true);
                    // Only the plain and Unicode text formats are saved; other formats, such as
                    // images, are not written back.
                    List<string> ClipBoardContains =new List<string>() { "Text", "UnicodeText" };

                    foreach (string sFormat in sFormats)
                    {
                        if (ClipBoardContains.Contains(sFormat))
                        {
                            if (iData.GetData(sFormat, false) != null)
                                oClipboardValues.Add(sFormat, iData.GetData(sFormat, false));
                        }
                    }
                    
                }
                catch
                {
                }

                // Visual styles are enabled here, between saving and restoring the clipboard.
                Application.EnableVisualStyles();

				_gateway = StaticCore.Gateway(false);

                // Removes any command bars and context-menu entries already present before
                // LoadMenuFromString adds them again.
                ExcelCommandBarUtil.UnloadCommandBars();

                CommandBarHelper.DeleteFromContextMenu("Cell");
                CommandBarHelper.DeleteFromContextMenu("List Range Popup");
                CommandBarHelper.DeleteFromContextMenu("Excel Control");


                LoadMenuFromString();


                #region Image bits
                // Walks every command bar (1-based) and its controls, setting picture masks from
                // tags that carry the prefix. Popups are searched one level down; deeper nesting
                // is not visited.
                CommandBars x = ExcelCommandBarUtil.GetCommandBars();
				int Count = ExcelCommandBarUtil.GetCommandBars().Count;
                for (int ctr = 1; ctr <= Count; ctr++)
                {
                    CommandBar cb = x[ctr];
                    for (int i = 1; i <= cb.Controls.Count(); i++)
                    {
                        CommandBarControl cc = cb.Controls[i];
            
                        if (cc.Tag.StartsWith("JALRANEX"))
                        {
						// A tag such as "PREFIX:Mask.ico" splits into two parts, and the second
						// part names the mask resource.
						string[] tagarry= cc.Tag.Split(':');
						if(tagarry.Length == 2)
							CommandBarHelper.SetPictureMask(tagarry[1], cc.GetComObject());
                        }
                        if (cc is CommandBarPopup)
                        {
                            CommandBarPopup pop = cc as CommandBarPopup;
                            // j holds the child count, read once, and k runs from 1 to j.
                            for (int j = pop.Controls.Count(), k = 1; k <= j; k=k+1)
                            {
                                if (pop.Controls[k].Tag.StartsWith("JALRANEX"))
                                {
                                    string[] tagarry = pop.Controls[k].Tag.Split(':');
                                    if (tagarry.Length == 2)
                                        CommandBarHelper.SetPictureMask(tagarry[1], pop.Controls[k].GetComObject());
                                }
                            }
                        }
                    }
                }
                #endregion


				// Copies the three ribbon options into the static flags of Functions, once at
				// load.
				Functions._RecalcCacheEnabled = MyRibbon.GetUseRecalcCache();
				Functions._UseLocalMQ = MyRibbon.GetUseLocalMQ();
				Functions._UseLocalDataset = MyRibbon.GetUseLocalDataset();


                //Restore the clipboard
                try
                {
                    // The clipboard is set to a single space before the saved data is written
                    // back.
                    Clipboard.Clear();
                    Clipboard.SetText(" ");    //clear the text clipboard after 
                }
                catch
                {
                }

                // Each SetDataObject call replaces the whole clipboard, so when both text formats
                // were saved, the last one written is what remains.
                foreach (string sFormat in oClipboardValues.Keys)
                {
                    try
                    {
                        if (oClipboardValues[sFormat] != null)
                        {
                            Clipboard.SetDataObject(oClipboardValues[sFormat]);
                        }
                    }
                    catch
                    {
                    }
                }                
            }
            catch (Exception runerror)
            {
                // The inner exception, including its stack trace via ToString, is appended to the
                // message shown.
                String mess = runerror.Message.ToString();
                if (runerror.InnerException != null)
                {
                    mess += " : Inner Exception " + runerror.InnerException.ToString();
                }

                Log.ShowError(this.ToString(), mess);
            }


            // Also reached after a caught error, so the guard is updated however AutoOpen ended,
            // except for the early return above.
            Functions.UpdatePreventMultipleReentry("AutoOpen");
        }

        /// <summary>
        /// This is for errors thrown in our own threads, and MUST be here for 'silent' async errors
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Casts ExceptionObject to Exception. A failure there or in Log.ShowError is
            // swallowed, so the handler itself never throws.
            try
            {
                Log.ShowError("Unhandled Exception", ((Exception)(e.ExceptionObject)).Message);
            }
            catch { }
        }

        // Excel Dna will call AutoClose when the add-in is unloaded (hopefully)
        void IExcelAddIn.AutoClose()
        {
			// Resets the gateway only when AutoOpen obtained one, then removes the command bars,
			// any toolbar named in _toolBarName and the context-menu entries. StaticCore.Dispose
			// runs in finally even if a step throws.
			try
			{
                if (_gateway != null)
                {
                    StaticCore.ResetGateway();
                }

                ExcelCommandBarUtil.UnloadCommandBars();

				

				if(_toolBarName != "")
					StaticCore.Excel.ToolbarRemove (_toolBarName);

                CommandBarHelper.DeleteFromContextMenu("Cell");
                CommandBarHelper.DeleteFromContextMenu("List Range Popup");
                CommandBarHelper.DeleteFromContextMenu("Excel Control");


			}
			catch(Exception) {}
			finally
			{
				StaticCore.Dispose();
			}

        }

        /// <summary>
        /// _menuName starts empty and is set to the library name the first time
        /// SetupMenuandToolbars needs it. _toolBarName, when not empty, names the toolbar that
        /// AutoClose removes.
        /// </summary>
        private string _menuName = "";
        private string _toolBarName = "";

        /// <summary>
        /// Uses reflection on the public methods of Menus. For each method with
        /// ExtendedExcelCommandControlAttributes, it finds the control in the library-named command
        /// bar whose caption equals MenuText and gives it that attribute's picture and mask. Only
        /// the first such attribute and the first matching control are used.
        /// </summary>
        private void SetupMenuandToolbars()
        {
			MethodInfo[] DefinedMethods = typeof(Menus).GetMethods();

			int menuNameLastItemIndex;
			object menuNameLastItem = null; 
			object menuName = null;
			foreach (MethodInfo methodInfo in DefinedMethods)
			{
				object[] atts = methodInfo.GetCustomAttributes(typeof(ExtendedExcelCommandControlAttributes), false);
				object[] atts2 = methodInfo.GetCustomAttributes(typeof(ExcelCommandAttribute), false);

				if (atts.Length > 0)
				{
					ExtendedExcelCommandControlAttributes atts4 = (ExtendedExcelCommandControlAttributes)atts[0];

					if (_menuName == "")
						_menuName = DnaLibrary.CurrentLibrary.Name;

					menuName = StaticCore.Excel.CommandBar(_menuName);
					menuNameLastItemIndex = CommandBarHelper.GetCommandBarControlCount(_menuName);


					// Controls are 1-based. The loop stops at the first caption match, and a
					// method whose caption matches no control gets no picture.
					for (int i = 1; i <= menuNameLastItemIndex; i++)
					{
						menuNameLastItem = CommandBarHelper.GetCommandControl(menuName, i);
						if (CommandBarHelper.GetCommandControlCaption(menuNameLastItem) == atts4.MenuText)
						{
							CommandBarHelper.SetPicture(atts4.ResourceName, atts4.ResourceMaskName, menuNameLastItem);
							break;
						}
					}

				}
			}
			menuNameLastItemIndex = CommandBarHelper.GetCommandBarControlCount(_menuName);
		}
	}
}
