/*
 * Builds the add-in's Excel ribbon as an XML string and serves the callbacks that Office invokes
 * by the names written in that XML. GetCustomUI splices two reflection-generated menus into a
 * fixed layout. To make them, GetButtonMacros and GetFunctionMenu scan the Functions, Commands and
 * Menus types for attributed public methods, store them in static lists and emit grouped submenus.
 * A click on a generated button lands in mdCreateButton, which looks up its entry in
 * _MacroButtons, so GetCustomUI must have run first. Labels, tooltips and shape captions go
 * through LanguageTextDefGet, and checkbox preferences are kept as -1 or 0 in the user's
 * application-data registry key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ExcelDna.Integration;
using ExcelDna.Integration.CustomUI;

using galrarix.Library;
using galrarix.Query;
using galrarix.Types;
using galrarix.Query.Command;

using galrarix.XLAddin.Forms;
using System.Collections;
using galrarix.Windows;
using System.Windows.Forms;
using galrarix.Windows.Lookup;
using Item = galrarix.Windows.Lookup.Item;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Ribbon class defining the Ribbon XML and its associated callbacks
    /// </summary>
    [ComVisible(true)]
    public class MyRibbon : ExcelRibbon
    {
        /// <summary>
        /// Holds the last pressed state handed to OnmdSheetDrillthrough and starts as false. It is
        /// an instance field, so each MyRibbon object keeps its own copy.
        /// </summary>
        public bool mdSheetDrillthroughToSheet = false;

        /// <summary>
        /// ExcelDna asks for the ribbon XML through this override, and the RibbonID argument plays
        /// no part in the result. Every callback named in the XML, such as GetLabel, GetSuperTip,
        /// OnShowSlicer or mdToggleUseLocalMQ, is bound by name to a method of this class or its
        /// ExcelRibbon base, so renaming either side breaks that control. Building the string also
        /// fills the static _MacroButtons and _MenuFunctions lists, as a side effect of
        /// GetButtonMacros and GetFunctionMenu.
        /// </summary>
        public override string GetCustomUI(string RibbonID)
        {
            // The tab label is the name of the loaded ExcelDna library, inserted as it is into a
            // single-quoted attribute.
            string libName = DnaLibrary.CurrentLibrary.Name;

            // Only a host reporting version 15 gets the upper-cased label. For any other version
            // number the library name keeps its own casing.
            if (StaticCore.Excel.Version == 15)
            {
                libName = libName.ToUpper();
            }

            // Attributes are single-quoted, so the verbatim string needs no doubled quote marks.
            // Buttons with onAction='RunTagMacro' run the macro named in their tag through the
            // ExcelRibbon base class. Image values are resource names that Office hands to
            // LoadImage, as set by the loadImage attribute on customUI. The generated Buttons and
            // Functions menus are concatenated into the tools group between the mnuOther menu and
            // the mdLogoff button, so the markup they return must be complete, balanced menu
            // elements.
            return @"

<customUI xmlns='http://schemas.microsoft.com/office/2006/01/customui' loadImage='LoadImage' onLoad='OnLoad'>
      <ribbon>
        <tabs>
          <tab id='galrarix.XlAddin' label='" + (libName) + @"'>
            <group id='namedQueries' getLabel='GetLabel'>
                <button id='mdQueryManager' getLabel='GetLabel'  
                    getSupertip='GetSuperTip'
                    image ='galrarix.Library.Resources.QueryBuilder.ico' size='large' onAction='RunTagMacro' tag='queryManagerUI'  />
            </group>

            <group id='formula' getLabel='GetLabel'>
                <button id='mdValueFormula' getLabel='GetLabel'
                    getSupertip='GetSuperTip'
                    image='galrarix.Library.Resources.TableShared.ico' size='large' onAction='RunTagMacro' tag='createGetValueFormulaUI'/>
                <button id='mdTableFormula' getLabel='GetLabel'
                    getSupertip='GetSuperTip'
                    image='galrarix.Library.Resources.Table.ico' size='large' onAction='RunTagMacro' tag='createQueryTableFormula'  />
                <button id='mdListFormula' getLabel='GetLabel'
                    getSupertip='GetSuperTip'
                    image='galrarix.Library.Resources.TableColumn.ico' size='large' onAction='RunTagMacro' tag='createQueryListFormula'  />
                <button id='mdSheetFormula' getLabel='GetLabel'
                    getSupertip='GetSuperTip'
                    image='galrarix.Library.Resources.TableWriteback.ico' size='large' onAction='RunTagMacro' tag='createQuerySheetFormula'  />

            </group>

            <group id='recalc' getLabel='GetLabel'>
                <button id='mdRecalcRange' getLabel='GetLabel' image='galrarix.Library.Resources.RangeRecal.ico' size='large' onAction='RunTagMacro' tag='mdRecalcSelectionRange' 
                    getSupertip='GetSuperTip' />
                <button id='mdRecalcWorksheet' getLabel='GetLabel' image='galrarix.Library.Resources.Refresh.ico' size='large' onAction='RunTagMacro' tag='mdRecalcActiveWorksheet' 
                    getSupertip='GetSuperTip'/>
                <button id='mdRecalcWorkbook' getLabel='GetLabel' image='galrarix.Library.Resources.Refresh2.ico' size='large' onAction='RunTagMacro' tag='mdRecalcActiveWorkbook' 
                    getSupertip='GetSuperTip'/>
            </group>

            <group id='sheet' getLabel='GetLabel'>
                <button id='mdSlicer' getLabel='GetLabel' image='galrarix.Library.Resources.Split.ico' size='large' onAction='OnShowSlicer' 
                    getSupertip='GetSuperTip' />
                <button id='mdHier' getLabel='GetLabel' image='galrarix.Library.Resources.Text_Tree.ico' size='large' onAction='OnShowHier' 
                    getSupertip='GetSuperTip' />
            </group>

            <group id='mdCache' getLabel='GetLabel'>
                    <button id='mdQIC2' getLabel='GetLabel' image='galrarix.Library.Resources.Package.ico'   onAction='OnShowQIC' 
                        getSupertip='GetSuperTip' />
                    <checkBox id='mdUseRecalcCache2' getLabel='GetLabel'  onAction='mdToggleUseRecalcCache' getPressed='mdGetUseRecalcCache'  />
            </group>

            <group id='mdEdgeData' getLabel='GetLabel'>
                    <button id='mdLocalDatasetFormula' getLabel='GetLabel'
                        getSupertip='GetSuperTip'
                            image='galrarix.Library.Resources.Database.ico' onAction='RunTagMacro' tag='createLocalDatasetFormula'  />
                    <checkBox id='mdUseLocalMQ' getLabel='GetLabel'  onAction='mdToggleUseLocalMQ' getPressed='mdGetUseLocalMQ'  />
                    <checkBox id='mdUseLocalDataset' getLabel='GetLabel'  onAction='mdToggleUseLocalDataset' getPressed='mdGetUseLocalDataset'  />
            </group>

            <group id='tools' getLabel='GetLabel'>
                <button id='mdPublishExcel' getLabel='GetLabel' image='galrarix.Library.Resources.Global.ico' size='large' onAction='RunTagMacro' tag='mdPublishExcel' getSupertip='GetSuperTip'/>
                <button id='mdDrilldown' getLabel='GetLabel' image='galrarix.Library.Resources.DrillThrough.ico' size='large' onAction='RunTagMacro' tag='mdDrilldown' 
                    getSupertip='GetSuperTip'                 />
                <button id='mdWriteback' getLabel='GetLabel' image='galrarix.Library.Resources.Attribute.ico' size='large' onAction='RunTagMacro' tag='mdWritebackUI' 
                    getSupertip='GetSuperTip'                 />
                <menu id='mnuOther' getLabel='GetLabel' getSupertip='GetSuperTip'  > 
                    <button id='mdShowAudit' getLabel='GetLabel' image='galrarix.Library.Resources.Audit.ico'  onAction='OnShowAudit' getSupertip='GetSuperTip'/>
                    <button id='mdEmail' getLabel='GetLabel' image='galrarix.Library.Resources.EmailSend.ico'  onAction='OnShowSend' getSupertip='GetSuperTip'/>
                    <button id='mdDetachFormula' getLabel='GetLabel' image='galrarix.Library.Resources.FormulaToValue.ico' onAction='RunTagMacro' tag='mdConvertmdFormulaToValueWithPrompt' getSupertip='GetSuperTip' />
                    <button id='mdDetachFormulaRange' getLabel='GetLabel' image='galrarix.Library.Resources.FormulaToValue.ico' onAction='RunTagMacro' tag='mdConvertmdFormulaToValueRange' getSupertip='GetSuperTip' />
                    <button id='mdSolutions' getLabel='GetLabel' image='galrarix.Library.Resources.Solutions.ico'  onAction='RunTagMacro' tag='mdSolutions'  getSupertip='GetSuperTip'/>
                    <button id='mdDatamodelTableExportUI' getLabel='GetLabel' image='galrarix.Library.Resources.Excel.ico'  onAction='RunTagMacro' tag='mdDatamodelTableExportUI' getSupertip='GetSuperTip'/>
                    <button id='mdConvertToDelayed' getLabel='GetLabel'   onAction='RunTagMacro' tag='mdConvertToDelayed' getSupertip='GetSuperTip'/>
                    <button id='mdConvertFromDelayed' getLabel='GetLabel'   onAction='RunTagMacro' tag='mdConvertFromDelayed' getSupertip='GetSuperTip'/>
                    <button id='mdRunTasksMakeTable' getLabel='GetLabel' image='galrarix.Library.Resources.Attribute.ico'  onAction='RunTagMacro' tag='mdRunTasksMakeTable' getSupertip='GetSuperTip'/>
               </menu> " +
                         GetButtonMacros() +
                         GetFunctionMenu() +                        
                        @"<button id='mdLogoff'  image='galrarix.Library.Resources.User.ico' size='large' onAction='RunTagMacro' tag='mdRestartEngine' getLabel='GetLabel' getSupertip='GetSuperTip'/>
                <menu id='mnuPreferences' getLabel='GetLabel' getSupertip='GetSuperTip'> 
                    <checkBox id='mdDefaultToDelayed' getLabel='GetLabel'  onAction='mdToggleDefaultToDelayed' getPressed='mdGetDefaultToDelayed' />
                </menu> 

            </group>



          </tab>

        </tabs>
      </ribbon>
    </customUI>

";
        }

        /// <summary>
        /// Pairs a public method that carries a ButtonAttribute with that attribute. Method is the
        /// plain method name that becomes the ribbon button id, and mdCreateButton matches
        /// control.Id against it to find the entry again.
        /// </summary>
        public class ButtonInfo
        {
            public string Method { get; set; }
            public System.Reflection.MethodInfo MethodInfo { get; set; }
            public galrarix.XLAddin.Addin.ButtonAttribute ButtonDetails { get; set; }
        }
        /// <summary>
        /// Pairs a public method with its MenuFunction attribute, which picks the submenu, and its
        /// ExcelFunction attribute, which gives the sort key and the supertip text.
        /// </summary>
        public class FunctionInfo
        {
            public string Method { get; set; }
            public galrarix.XLAddin.Addin.MenuFunctionAttribute Details { get; set; }
            public ExcelDna.Integration.ExcelFunctionAttribute FunctionDetails { get; set; }
        }

        /// <summary>
        /// Static, so its contents are shared by every MyRibbon instance. GetButtonMacros appends
        /// to it each time it runs, and mdCreateButton searches it by method name when a generated
        /// button is clicked.
        /// </summary>
        public static List<ButtonInfo> _MacroButtons = new List<ButtonInfo>();
        /// <summary>
        /// GetFunctionMenu appends to this static list and then sorts it to build the Functions
        /// menu.
        /// </summary>
        public static List<FunctionInfo> _MenuFunctions = new List<FunctionInfo>();

        /// <summary>
        /// Returns the XML for the mnuButtons menu and records each button method in _MacroButtons
        /// along the way. GetMethods with no arguments returns the public instance and static
        /// methods of each type, inherited ones included, and any method without a ButtonAttribute
        /// is passed over. Attributes are read with inherit set to false, so only attributes
        /// declared directly on the method count.
        /// </summary>
        public string GetButtonMacros()
        {
                Type f = typeof(galrarix.XLAddin.Functions);
                Type c = typeof(galrarix.XLAddin.Commands);
                Type m = typeof(galrarix.XLAddin.Menus);

                // Methods are gathered in type order: Functions, then Commands, then Menus. The
                // sorts below decide the final menu order, not this one.
                var methods = f.GetMethods().ToList();
                methods.AddRange(c.GetMethods().ToList());
                methods.AddRange(m.GetMethods().ToList());

                foreach (var item in methods)
                {
                    // Only the first ButtonAttribute on a method is read, so a method carrying
                    // several produces one button.
                    var attributes = item.GetCustomAttributes(typeof(galrarix.XLAddin.Addin.ButtonAttribute), false);
                    if (attributes.Length > 0)
                    {
                        // The array was filtered to ButtonAttribute, so this cast yields an
                        // attribute instance rather than null.
                        var ex = attributes[0] as galrarix.XLAddin.Addin.ButtonAttribute;

                        // A ShapeType of none is replaced with defaultShape. The change is made on
                        // the attribute instance itself, so later reads of ButtonDetails see
                        // defaultShape.
                        if (ex.ShapeType == galrarix.XLAddin.Addin.ShapeType.none)
                            ex.ShapeType = galrarix.XLAddin.Addin.ShapeType.defaultShape;

                        // Method holds the bare name. mdCreateButton takes the first entry with a
                        // matching name, so a name shared by two scanned methods always resolves
                        // to the earlier one.
                        _MacroButtons.Add(new ButtonInfo() { Method = item.Name, MethodInfo = item, ButtonDetails = ex });
                    }
                }

                // The outer menu uses the exact id mnuButtons. GetLabel and GetSuperTip test that
                // id before they try the mnuButtons prefix used by the generated submenus.
                var result = "<menu id='mnuButtons' getLabel='GetLabel' getSupertip='GetSuperTip'  > ";
                // index is both the submenu counter and the flag that tells whether a submenu is
                // still open and must be closed.
                int index = 0;

                // Worked example, assuming the sorted types come out as Other, Other, Protection,
                // Writeback. The two Other buttons go directly into mnuButtons. Protection opens
                // mnuButtons1. Writeback closes it and opens mnuButtons2. After the loop, two
                // closing tags end that submenu and the outer menu. The real order of the types
                // follows their enum values.
                galrarix.XLAddin.Addin.ButtonType cat = galrarix.XLAddin.Addin.ButtonType.Other;
                // The two OrderBy calls act as one sort, because LINQ ordering is stable. The
                // second key (ButtonType) groups the buttons, and inside each group they keep the
                // Description order from the first sort. For example, Writeback "B", Other "A" and
                // Writeback "A" come out as Other "A", then Writeback "A", then Writeback "B". The
                // submenu logic below depends on equal types being next to each other.
                foreach (var item in _MacroButtons.OrderBy(o=>o.ButtonDetails.Description).OrderBy(o=>o.ButtonDetails.ButtonType))
                {
                    // A new submenu starts only when the type changes. cat starts at Other, so any
                    // Other buttons reached before the first change stay directly in mnuButtons,
                    // with no submenu of their own.
                    if (item.ButtonDetails.ButtonType != cat)
                    {
                        // cat tracks the last type seen, None included. After a None run, the next
                        // real type is still a change, finds index above zero, and closes the open
                        // submenu first.
                        cat = item.ButtonDetails.ButtonType;
                        // A None type opens no submenu. Its buttons are added wherever the output
                        // currently is.
                        if (cat != galrarix.XLAddin.Addin.ButtonType.None)
                        {
                            // The previous submenu is closed before the next one opens. index
                            // counts the submenus opened so far, which keeps the ids unique
                            // (mnuButtons1, mnuButtons2, and so on).
                            if (index > 0)
                                result += "</menu>";

                            // Incremented before the id is formatted, so the first generated
                            // submenu is mnuButtons1, never mnuButtons0.
                            index++;
                            // The tag carries the ButtonType name from ToString. GetLabel compares
                            // it with the same enum names to pick the translated submenu label.
                            result += string.Format("<menu id='mnuButtons{0}' getLabel='GetLabel' tag='{1}'>",index, cat.ToString());
                        }
                    }

                    // The button id is the method name, which mdCreateButton uses to find the
                    // entry in _MacroButtons. The tag holds the Description, which mdCreateButton
                    // turns into the shape caption through LanguageGetBasedOnCaption.
                    var sss = "<button id='{0}' getLabel='GetLabel'  onAction='mdCreateButton'  tag='{1}'  /> \r\n";
                    // The method name and Description are written into single-quoted attributes as
                    // they are, so they become part of the XML text directly.
                    result += string.Format(sss, item.Method, item.ButtonDetails.Description);
                }

                // This closes the last open submenu, if one was opened.
                if (index > 0)
                    result += "</menu>";

                // This closes the outer mnuButtons menu opened above.
                result += "</menu>";
            

            // The string always ends with the outer closing tag, and it also closes a submenu when
            // index is above zero. It is therefore a complete menu element for GetCustomUI to
            // concatenate.
            return result;
        }

        /// <summary>
        /// Builds the Functions menu the same way GetButtonMacros builds its menu. It scans the
        /// same three types, records matches in _MenuFunctions, and groups them into submenus by
        /// category.
        /// </summary>
        public string GetFunctionMenu()
        {
                Type f = typeof(galrarix.XLAddin.Functions);
                Type c = typeof(galrarix.XLAddin.Commands);
                Type m = typeof(galrarix.XLAddin.Menus);

                var methods = f.GetMethods().ToList();
                methods.AddRange(c.GetMethods().ToList());
                methods.AddRange(m.GetMethods().ToList());

                foreach (var item in methods)
                {
                    // Both attribute lookups ignore inherited attributes, as the button scan does.
                    var attributes = item.GetCustomAttributes(typeof(galrarix.XLAddin.Addin.MenuFunctionAttribute), false);
                    
                    var attributesEx = item.GetCustomAttributes(typeof(ExcelDna.Integration.ExcelFunctionAttribute), false);

                    // A method is listed only if it has both a MenuFunction attribute and an
                    // ExcelFunction attribute. The ExcelFunction attribute supplies the sort name
                    // and the supertip text.
                    if (attributes.Length > 0 && attributesEx.Length > 0)
                    {
                        // The first attribute of each kind is used. Neither cast can give null,
                        // because each array was filtered to that type.
                        var ex = attributes[0] as galrarix.XLAddin.Addin.MenuFunctionAttribute;
                        var fun = attributesEx[0] as ExcelDna.Integration.ExcelFunctionAttribute;

                        // Method keeps the C# method name, which is what the menu button shows and
                        // what mdCreateFunction writes into the cell. The ExcelFunction Name is
                        // used only for sorting.
                        _MenuFunctions.Add(new FunctionInfo() { Method = item.Name, Details = ex, FunctionDetails = fun });
                    }
                }

                // GetLabel and GetSuperTip match the exact id mnuFunctions before the mnuFunctions
                // prefix check for the generated submenus.
                var result = "<menu id='mnuFunctions' getLabel='GetLabel' getSupertip='GetSuperTip'  > ";
                int index = 0;

                // For example, if the sort yields categories None, Action, Save, the None
                // functions sit at the top of mnuFunctions. Action then opens mnuFunctions1, Save
                // closes it and opens mnuFunctions2, and the closing tags are added after the
                // loop.
                galrarix.XLAddin.Addin.MenuFunctionAttribute.FunctionCategory cat = galrarix.XLAddin.Addin.MenuFunctionAttribute.FunctionCategory.None;
                // The same stable two-step sort as the button menu: the functions are grouped by
                // Category and ordered by their Excel function name within each group.
                foreach (var item in _MenuFunctions.OrderBy(o=>o.FunctionDetails.Name).OrderBy(o=>o.Details.Category).ToList())
                {
                    // A change of category is the only trigger for a new submenu, so the grouping
                    // relies on the sort above keeping each category together.
                    if (item.Details.Category != cat)
                    {
                        // Recording None here means a later category following a None group is
                        // still seen as a change.
                        cat = item.Details.Category;
                        // The None category opens no submenu, and cat starts at None. Functions
                        // with the None category that come before any other category therefore sit
                        // directly in mnuFunctions.
                        if (cat != galrarix.XLAddin.Addin.MenuFunctionAttribute.FunctionCategory.None)
                        {
                            // The previous category's submenu is closed before the next one opens,
                            // which keeps the element nesting balanced.
                            if (index > 0)
                                result += "</menu>";

                            // The counter starts the ids at mnuFunctions1. It also tells the code
                            // after the loop whether a submenu is still open.
                            index++;
                            // GetLabel maps the category name in this tag back to a translated
                            // label for the submenu.
                            result += string.Format("<menu id='mnuFunctions{0}' getLabel='GetLabel' tag='{1}' >", index, cat.ToString());
                        }
                    }

                    // The id gets the "fnc" prefix while the label and tag are the bare method
                    // name. mdCreateFunction builds the cell formula from the tag.
                    var sss = @"<button id='fnc{0}' label='{0}' tag='{0}' onAction='mdCreateFunction'  supertip='{1}'  /> 
";
                    // The supertip comes straight from the ExcelFunction Description rather than
                    // through GetSuperTip. The label is also fixed, so these buttons bypass
                    // GetLabel.
                    result += string.Format(sss, item.Method, item.FunctionDetails.Description);
                    
                }

                // Closes the last category submenu when one was opened. The outer menu is closed
                // after it in every case.
                if (index > 0)
                    result += "</menu>";

                result += "</menu>";

            return result;
        }

        /// <summary>
        /// Handles each generated function button. The tag is the C# method name written by
        /// GetFunctionMenu, so a button tagged MyFunc produces =MyFunc(), whatever Name its
        /// ExcelFunction attribute gives.
        /// </summary>
        public void mdCreateFunction(IRibbonControl control)
        {
            try
            {
                // This writes an empty call such as "=Name()" into the active cell and then opens
                // the Function Wizard, where the user fills in the arguments. Any failure is
                // swallowed, so the button just does nothing.
                StaticCore.Excel.ActiveCell.Formula = "=" + control.Tag + "()";

                StaticCore.Excel.ShowFunctionWizard();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles every button in the generated Buttons menu. It finds the method's
        /// ButtonAttribute and asks for a target when the attribute's lookup type needs one. It
        /// then derives the caption and shape type and creates the shape. Any exception, including
        /// one thrown from a picker dialog, is swallowed, so a failure ends the action without a
        /// message.
        /// </summary>
        public void mdCreateButton(IRibbonControl control)
        {
            try
            {
                // The shape is created on the sheet that holds the active cell.
                var sheet = StaticCore.Excel.ActiveCell.Parent;

                // The ribbon control id is the method name given to the button in GetButtonMacros.
                var M = _MacroButtons.Where(o => o.Method == control.Id).FirstOrDefault();

                // A click whose id has no entry, for example when _MacroButtons has not been
                // filled, does nothing.
                if (M != null)
                {
                    // writeback stays null for lookup types other than the four handled below, and
                    // CreateShape then receives null.
                    string writeback = null;
                    // The four lookup checks are separate ifs, but LookupType holds one value, so
                    // at most one picker dialog is shown.
                    if(M.ButtonDetails.LookupType == Addin.ShapeLookupType.Writeback)
                    {
                        writeback = ChooseWriteback();
                        // A cancelled or empty choice stops here, and no shape is created. The
                        // same applies to each lookup type below.
                        if (string.IsNullOrEmpty(writeback))
                            return;
                    }

                    if (M.ButtonDetails.LookupType == Addin.ShapeLookupType.WorkbookWriteback)
                    {
                        writeback = ChooseWorkbookWriteback();
                        if (string.IsNullOrEmpty(writeback))
                            return;
                    }

                    // The drillthrough picker reads the active cell, so the cell selected at the
                    // time of the click decides which drill codes are offered.
                    if (M.ButtonDetails.LookupType == Addin.ShapeLookupType.Drillthrough)
                    {
                        writeback = ChooseDrillthrough();
                        if (string.IsNullOrEmpty(writeback))
                            return;
                    }

                    if (M.ButtonDetails.LookupType == Addin.ShapeLookupType.NamedRange)
                    {
                        writeback = ChooseNamedRange();
                        // A chosen named range is passed on with a leading "_", for example
                        // "Totals" becomes "_Totals". This lets it be told apart from writeback
                        // and drillthrough names in the same argument.
                        if (string.IsNullOrEmpty(writeback))
                            return;
                        else
                            writeback = "_" + writeback;
                    }

                    // defaultShape is the starting value, and any other ShapeType on the attribute
                    // overrides it. GetButtonMacros has already replaced none with defaultShape,
                    // so st is never none for entries it recorded.
                    galrarix.XLAddin.Addin.ShapeType st = galrarix.XLAddin.Addin.ShapeType.defaultShape;
                    if (M.ButtonDetails.ShapeType != galrarix.XLAddin.Addin.ShapeType.defaultShape)
                        st = M.ButtonDetails.ShapeType; 

                    // Starts empty, so CreateShape still gets a string when the control has no
                    // tag.
                    string name = "";
                    // The shape caption is the localized form of the button Description. Captions
                    // with no mapping are used as they are.
                    if (control.Tag != null)
                        name = LanguageGetBasedOnCaption(control.Tag.ToString());

                    // The control id, which is the method name, goes to CreateShape along with the
                    // sheet, the caption, the optional lookup value and the shape type.
                    galrarix.XLAddin.Addin.ButtonAttribute.CreateShape(sheet, name, writeback, control.Id, st);
                }
                
            }
            catch
            {
            }
        }

        /// <summary>
        /// Offers the drill-through codes of the command behind the active cell and returns the
        /// chosen code. It returns null when the dialog is not confirmed.
        /// </summary>
        private string ChooseDrillthrough()
        {
            List<Item> items = new List<Item>();
            var sheet = new Worksheet(StaticCore.Excel.ActiveSheet);

            // Both the table check and the formula check read this one cell, the active cell at
            // the moment of the click.
            var co = StaticCore.Excel.ActiveCell;

            // ListObject is the Excel table that contains the active cell, if there is one. Its
            // ToString value is what GetCommandFromTable receives.
            var lo = co.ListObject;
            var r = co.Row;

            bool outOfRange = false;
            galrarix.Query.Command.Item c = null;
            // The drill command is taken from the table under the active cell first.
            if (lo != null)
                c = TableQueryResolve.GetCommandFromTable(lo.ToString(), ref outOfRange);

            // Without a table command, the command is taken from the cell formula, but only if the
            // cell holds a formula.
            if (c == null && co.Formula.ToString().StartsWith("=")) 
                c = Drilldown.GetCommandFromRange(co);
            
            // Only the code of each drill item is kept, in the order the command lists them.
            var dr = c.drill.items.Select((o => o.code)).ToList();

            foreach (var item in dr)
            {
                // Each code is passed as both of the first two Item arguments, and every item gets
                // the translated Solutions text as its third argument.
                items.Add(new Item(item, item, LanguageTextDefGet("DataModelSolutions", "Solutions"), ""));
            }

            // The dialog title is the literal Drill Through, not a translated text, while the list
            // itself gets the current localization.
            var results = new galrarix.Windows.Lookup.List(("Drill Through"), items, null, LocalizationGet());
            // The dialog is modal and owned by the Excel main window, so this call blocks until
            // the user closes it.
            var res = results.ShowDialog(StaticCore.ExcelIWin32Window);
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                // The chosen item's code is returned, and that is the value mdCreateButton passes
                // to CreateShape.
                return results._currentItem.code;
            }

            // Cancel, or any result other than OK, gives null, which mdCreateButton treats as a
            // stop.
            return null;
        }

        /// <summary>
        /// Collects the workbook writeback names recorded as custom properties on the sheets of the
        /// active workbook and returns the one the user picks. It returns null when the dialog is
        /// not confirmed.
        /// </summary>
        private string ChooseWorkbookWriteback()
        {
            List<Item> items = new List<Item>();

            var wb = StaticCore.Excel.ActiveWorkbook;


            // A list rather than a set keeps the names in the order they are first met, sheet by
            // sheet.
            List<string> names = new List<string>();
            // Workbook writeback names are stored as custom properties whose key has this prefix.
            // The name is the rest of the key. For example, "WBWORKBOOK:Budget" gives "Budget".
            string nameKey = "WBWORKBOOK:";

            // Every worksheet is scanned, so a name recorded on any one sheet is offered.
            foreach (Worksheet ws in wb.Worksheets)
            {
                foreach (var x in ws.CustomProperties())
                {
                    // The prefix test uses the default string comparison, which is case-sensitive,
                    // so a key written with different casing is not matched.
                    if (x.Key.StartsWith(nameKey))
                    {
                        var name = x.Key.Substring(nameKey.Length);
                        // The same name can appear on several sheets. It is listed only once.
                        if (!names.Contains(name))
                        {
                            names.Add(name);
                        }
                    }
                }
            }

            // Each collected name becomes both the code and the label of its item.
            foreach (var x in names)
            {
                items.Add(new Item(x, x, LanguageTextDefGet("DataModelSolutions", "Solutions"), ""));
            }


            // Unlike the drillthrough picker, this title is translated, with Workbook Writeback as
            // the fallback.
            var results = new galrarix.Windows.Lookup.List((LanguageTextDefGet("WorkbookWriteback", "Workbook Writeback")), items, null, LocalizationGet());
            var res = results.ShowDialog(StaticCore.ExcelIWin32Window);
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                return results._currentItem.code;
            }

            return null;
        }

        /// <summary>
        /// Lists the writeback storage names held by the active workbook and returns the chosen
        /// one. It returns null when the dialog is not confirmed.
        /// </summary>
        private string ChooseWriteback()
        {
            List<Item> items = new List<Item>();

            // The names come from the workbook's storage, filtered to the WriteBack type, in the
            // order that storage returns them.
            foreach (var x in StaticCore.Excel.ActiveWorkbook.Storage.GetStorageNames(StorageType.WriteBack))
            {
                items.Add(new Item (x, x, LanguageTextDefGet("DataModelSolutions", "Solutions"), ""));
            }


            // The title uses StaticCore.LanguageTextGet directly rather than LanguageTextDefGet,
            // so no default text is supplied here.
            var results = new galrarix.Windows.Lookup.List((StaticCore.LanguageTextGet("Writeback")), items, null, LocalizationGet());
            var res = results.ShowDialog(StaticCore.ExcelIWin32Window);
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                return results._currentItem.code;
            }

            return null;
        }

        /// <summary>
        /// Collects range names from the active sheet and then from the active workbook, reduced to
        /// their short form, and returns the chosen short name. It returns null when the dialog is
        /// not confirmed, and mdCreateButton adds the leading underscore afterwards.
        /// </summary>
        private string ChooseNamedRange()
        {
            List<Item> items = new List<Item>();

            Worksheet sheet = new Worksheet(StaticCore.Excel.ActiveSheet);
            // The Names collection is walked with a raw enumerator, and each element is wrapped in
            // a Name object before use.
            System.Collections.IEnumerator enm = sheet.Names.GetEnumerator();
            // Keys and values are both the short name. The dictionary is what removes duplicates
            // across the two collections.
            Dictionary<string, string> wsNames = new Dictionary<string, string>();

            // This first pass covers names scoped to the active sheet. A key with no '!' makes the
            // index after Split throw, so such an entry is skipped here as well.
            while (enm.MoveNext())
            {
                Name nm = new Name(enm.Current);
                try
                {
                    // This call throws for names that do not refer to a range. The catch below
                    // then skips those names.
                    nm.RefersToRange.Address(false, false);
                    // Sheet-scoped names have keys like "Sheet1!Rate", and only the part after '!'
                    // is kept. A duplicate short name makes Add throw, and that entry is skipped.
                    var name = nm.NameKey.Split('!')[1];
                    wsNames.Add(name, name);
                }
                catch
                {
                }
            }

            // This second pass covers workbook names. Each is added only when its short name is
            // not already present from the sheet pass.
            enm = StaticCore.Excel.ActiveWorkbook.Names.GetEnumerator();
            while (enm.MoveNext())
            {
                Name nm = new Name(enm.Current);
                try
                {
                    // This is the same range test as in the first pass. A name that fails it is
                    // dropped by the catch.
                    nm.RefersToRange.Address(false, false);
                    var name = nm.NameKey;
                    // Workbook names may also carry a sheet prefix. It is stripped the same way,
                    // so they compare against the sheet names.
                    if(nm.NameKey.Contains("!"))
                        name = nm.NameKey.Split('!')[1];
                    // A sheet-scoped name takes precedence over a workbook name with the same
                    // short name.
                    if (!wsNames.ContainsKey(name))
                        wsNames.Add(name, name);
                }
                catch
                {

                }
            }

            // Each short name becomes both the code and the label of an item.
            foreach(var wsName in wsNames)
            {
                items.Add(new Item(wsName.Key, wsName.Value, LanguageTextDefGet("DataModelSolutions", "Solutions"), ""));
            }


            // The title is the literal Named Range and is not translated.
            var results = new galrarix.Windows.Lookup.List(("Named Range"), items, null, LocalizationGet());
            var res = results.ShowDialog(StaticCore.ExcelIWin32Window);
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                // Returns the bare short name, for example Totals, which mdCreateButton turns into
                // _Totals.
                return results._currentItem.code;
            }

            return null;
        }



        /// <summary>
        /// Maps the English Description of a generated button to translated caption text for the
        /// shape. For example, Recalculate Worksheet becomes the ExcelRecalcWorksheet text, and if
        /// that key has no translation the caption itself comes back.
        /// </summary>
        public string LanguageGetBasedOnCaption(string caption)
        {
            // The two recalc-selection captions match by prefix. All other captions must match
            // exactly, ignoring case.
            if (caption.StartsWith("Recalculate Selected", StringComparison.OrdinalIgnoreCase) || caption.StartsWith("Recalculate Range", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("ExcelRecalcSelectRange", caption);

            // Tests run in order and the first match wins. The prefix tests above therefore take
            // any caption that begins with Recalculate Selected or Recalculate Range before these
            // exact tests are reached.
            if (caption.Equals("Recalculate Worksheet", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("ExcelRecalcWorksheet", caption);

            if (caption.Equals("Recalculate Workbook", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("ExcelWorkbookRecalculate", caption);

            if (caption.Equals("Edit Writeback", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("WritebackEdit", caption);

            if (caption.Equals("Writeback", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("Writeback", caption);

            if (caption.Equals("Recalculate Table", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("ExcelRecalcTable", caption);

            if (caption.Equals("Active Data Entry", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("DataEntryActive", caption);

            if (caption.Equals("Clear Writeback", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("WritebackClear", caption);

            if (caption.Equals("Clear In-memory Cache", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("CacheClear", caption);

            // These captions are built from two translated parts, for example "Clear - Workbook".
            if (caption.Equals("Clear Workbook", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("DataClear", "Clear") + " - " + LanguageTextDefGet("ExcelWorkbook2", "Workbook");

            // Uses the same two-part pattern as Clear Workbook, giving Clear - Worksheet when no
            // translations are loaded.
            if (caption.Equals("Clear Worksheet", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("DataClear", "Clear") + " - " + LanguageTextDefGet("ExcelWorksheet", "Worksheet");

            if (caption.Equals("Writeback Execute", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("WritebackExecute", caption);

            if (caption.Equals("Clear Unlocked Cells - Range", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("UnlockedCellsClearRange", caption);

            if (caption.Equals("Clear Unlocked Cells - Sheet", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("UnlockedCellsClearSheet", caption);

            if (caption.Equals("Protect All Worksheets", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("ExcelWorksheetsProtectAll", caption);

            if (caption.Equals("Unprotect All Worksheets", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("ExcelWorksheetsUnprotectAll", caption);

            if (caption.Equals("Print Preview", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("PrintPreview", caption);

            if (caption.Equals("Run Tasks Template", StringComparison.OrdinalIgnoreCase))
                return LanguageTextDefGet("RunTasksTemplate", caption);

            // A caption with no mapping is returned unchanged.
            return caption;
        }

        /// <summary>
        /// Supplies every getSupertip in the fixed XML. The generated button submenus carry no
        /// getSupertip, and the function buttons carry a fixed supertip attribute, so neither
        /// reaches here. Comparisons use string equality, which is ordinal and case-sensitive.
        /// </summary>
        public string GetSuperTip(IRibbonControl control)
        {
            // The tag is checked before the id. A control that has a known tag gets the tag's
            // tooltip even if its id is also listed below.
            if (control.Tag != null)
            {
                // The mdLogoff button is identified by its tag, the same tag that GetLabel and
                // GetEnabled test.
                if (control.Tag == "mdRestartEngine")
                    return LanguageTextDefGet("RibbonUserLoginTip", "Login will initialise the Jalranex connection and authenticate the user, either by Windows authentication or native login name and password. On successful login the label will switch to Logout. Logout will log off the current user and shutdown the connection. When logged out Jalranex formulas cannot be refreshed and the Query Builder cannot be opened.");

                if (control.Tag == "queryManagerUI")
                    return LanguageTextDefGet("RibbonManagerTip", "Manages the query templates stored in the open workbooks. Queries can be renamed, deleted, cloned and deployed to the current worksheet. Displays a tree view of opened workbooks and the queries stored in each.");

                if (control.Tag == "createGetValueFormulaUI")
                    return LanguageTextDefGet("RibbonValueTip", "Value Formula returns a single value into a worksheet cell. It can be filtered by formula arguments that use cell references or name ranges. The returned value can be analysed using Drilldown.");

                if (control.Tag == "createQueryTableFormula")
                    return LanguageTextDefGet("RibbonTableTip", "Table Formula returns a table data set that may span multiple rows and columns, subject to the arguments that filter the query. The table data set is displayed into a Microsoft Excel table object.");

                if (control.Tag == "createQuerySheetFormula")
                    return LanguageTextDefGet("RibbonSheetTip", "Sheet Formula is stored in the worksheet. The data set is pasted directly below its anchor formula and the existing used range is deleted to make way. Excel formatting is applied using the formats available in the query.");

                if (control.Tag == "createQueryListFormula")
                    return LanguageTextDefGet("RibbonListTip", "List Formula returns the query data set directly below the anchor formula and it formats the results like the Query Preview pane.  The formula stores the size of the extracted range, and it clears the specified range on each query refresh.");
            }

            // A control whose tag matched nothing above still has its id checked here.
            if (control.Id != null)
            {

                if (control.Id == "mdRecalcRange")
                    return LanguageTextDefGet("RibbonExcelRangeTip", "Select a range in the current worksheet and the Range button will recalculate this region. It uses the native Excel recalculation engine but it will force the refresh of Delayed Formulas.");

                if (control.Id == "mdRecalcWorksheet")
                    return LanguageTextDefGet("RibbonExcelWorksheetTip", "The Worksheet button will recalculate the current worksheet using the native Excel recalculation engine. It will also force the refresh of Delayed Formulas.");

                if (control.Id == "mdRecalcWorkbook")
                    return LanguageTextDefGet("RibbonExcelWorkbookTip", "The Workbook button will recalculate all worksheets using the native Excel recalculation engine. It will also force the refresh of Delayed Formulas.");

                if (control.Id == "mdSlicer")
                    return LanguageTextDefGet("RibbonSplitterTip", "Splitter opens the Splitter Wizard and Tree view task panes. The wizard can assist in the creation of Split Row, Column and Sheet Formulas. The Tree pane shows a hierarchical view of parent and split sheets.");

                if (control.Id == "mdHier")
                    return LanguageTextDefGet("RibbonTreeTip", "Tree displays a task pane with a hierarchical view of the current workbook, separated into parent sheets and there corresponding child split sheets. Displays calculation times and branches can be removed.");

                if (control.Id == "mdQIC2")
                    return LanguageTextDefGet("RibbonManageCacheTip", "Use to manage Query In-memory Cache (QIC) by worksheet");

                if (control.Id == "mdDrilldown")
                    return LanguageTextDefGet("RibbonDrilldownTip", "With a Value Formula selected or anywhere on the output table from a Table Formula, the Drilldown button will display a popup menu with Drilldown shortcuts to Explorer and Drill Through shortcuts.");

                if (control.Id == "mdPublishExcel")
                    return LanguageTextDefGet("RibbonPublishExcelTip", "Publish the whole workbook to Publisher Spreadsheet.");

                if (control.Id == "mdWriteback")
                    return LanguageTextDefGet("RibbonWritebackTip", "Writeback is used to create upload templates  where data stored in Excel can be validated and written to a Product. The templates are re-usable and can be actioned from a macro button.");

                if (control.Id == "mnuOther")
                    return LanguageTextDefGet("RibbonOtherTip", "The Other dropdown menu has utilities for the bulk import of data into Excel, send Excel data as emails and to manipulate Jalranex formulas.");

                if (control.Id == "mdShowAudit")
                    return LanguageTextDefGet("RibbonShowAuditTip", "Analyses the current workbook showing Queries, Formulas and Statistics");

                if (control.Id == "mdEmail")
                    return LanguageTextDefGet("RibbonEmailSendTip", "Send Email uses a custom task pane to list all the enabled mdEmail Formulas in a workbook. The user can then select the emails they want to send.");

                if (control.Id == "mdGetSlicerValues")
                    return LanguageTextDefGet("RibbonGetSlicerValuesSendTip", "Get the selected values from a slicer.");

                if (control.Id == "mdDetachFormula")
                    return LanguageTextDefGet("RibbonDetachFormulasTip", "Detach Formulas will cycle through the current workbook and convert all Jalranex formulas into static values. Used to remove references to the Jalranex Add-in when workbooks need to be static.");

                if (control.Id == "mdDetachFormulaRange")
                    return LanguageTextDefGet("RibbonDetachFormulasRangeTip", "Detach Formulas will cycle through the current selected Range and convert all Jalranex formulas into static values.");

                if (control.Id == "mdSolutions")
                    return LanguageTextDefGet("RibbonSolutionsTip", "Solutions is a console for accessing Scheduler, System Properties and administering Sellarenlised Query databases.");

                if (control.Id == "mdDatamodelTableExportUI")
                    return LanguageTextDefGet("RibbonTableExportTip", "Table Export can bulk unload Product tables into a structured Excel workbook with separate worksheets for each table and macro buttons for Writeback and to recalculate the Table Formulas.");

                if (control.Id == "mdConvertToDelayed")
                    return LanguageTextDefGet("RibbonDelayedFormulaConvertToTip", "Select a region in the current worksheet containing Jalranex Formulas and this utility will convert them to Delayed Formulas. These changed formulas will then delay the recalculation event until forced by a Jalranex recalculation.");

                if (control.Id == "mdConvertFromDelayed")
                    return LanguageTextDefGet("RibbonDelayedFormulaConvertFromTip", "Select a region in the current worksheet containing Jalranex Delayed Formulas and this utility will convert the back to normal formulas, that are subject to the native Excel automatic and manual recalculation.");

                if (control.Id == "mdRunTasksMakeTable")
                    return LanguageTextDefGet("RibbonRunTasksMakeTable", "Select a cell in a worksheet and this utility will create a table for tasks and macro button for running these tasks. Tasks can include opening different workbooks, recalculating them and running writeback templates on specific worksheets and saving the workbook. Writeback messages are logged in a message column and it records the elapsed run time in another column.");



                if (control.Id == "mdDefaultToDelayed")
                    return LanguageTextDefGet("RibbonDelayedFormulas", "Delayed Formulas");

                if (control.Id == "mnuPreferences")
                    return LanguageTextDefGet("RibbonPreferencesTip", "The Preferences menu has user settings, that control the behaviour of formulas and other functionality.");

                // Only the exact outer ids are matched here. The generated submenus, mnuButtons1
                // onwards, have their own ids and no getSupertip.
                if (control.Id == "mnuButtons")
                    return LanguageTextDefGet("RibbonFormButtonsTip", "The Buttons dropdown menu has items to output macro buttons in the current worksheet.");
                if (control.Id == "mnuFunctions")
                    return LanguageTextDefGet("RibbonFunctionsTip", "The Functions menu contains non-query formulas that are available with the XL Add-in. They consist of helper formulas, formulas that set worksheet properties and formulas that automate an action in Excel.");

            }

            // Any control without a tooltip here falls back to showing its own id.
            return control.Id;
        }

        /// <summary>
        /// Supplies every getLabel in the XML. The tag is tried first, then the exact id, then the
        /// id prefixes of the generated submenus, and the id itself is returned when nothing
        /// matches.
        /// </summary>
        public string GetLabel(IRibbonControl control)
        {
            if (control.Tag != null)
            {
                // The label reflects the current session: Logout while a session id is set, Login
                // otherwise. The ribbon must be invalidated for a change to show.
                if (control.Tag == "mdRestartEngine")
                {
                    // A session id other than Guid.Empty shows Logout. Guid.Empty, meaning no
                    // session, shows Login.
                    if (StaticCore.UserSessionID != System.Guid.Empty)
                        return LanguageTextDefGet("UserLogout", "Logout");
                    else
                        return LanguageTextDefGet("UserLogin", "Login");
                }

                if (control.Tag == "queryManagerUI")
                    return LanguageTextDefGet("Manager", "Manager");

                if (control.Tag == "createGetValueFormulaUI")
                    return LanguageTextDefGet("Value", "Value");

                if (control.Tag == "createQueryTableFormula")
                    return LanguageTextDefGet("DataModelTable", "Table");

                if (control.Tag == "createQuerySheetFormula")
                    return LanguageTextDefGet("Sheet", "Sheet");

                if (control.Tag == "createQueryListFormula")
                    return LanguageTextDefGet("RibbonList", "List");
            }
                
            if (control.Id != null)
            {
                // Group ids are matched here as well as button ids, because the group elements
                // also use getLabel.
                if (control.Id == "formula")
                    return LanguageTextDefGet("Formula", "Formula");

                if (control.Id == "namedQueries")
                    return LanguageTextDefGet("Query", "Query");

                if (control.Id == "recalc")
                    return LanguageTextDefGet("ExcelRecalc", "Recalculate");

                if (control.Id == "mdRecalcRange")
                    return LanguageTextDefGet("ExcelRange", "Range");

                if (control.Id == "mdRecalcWorksheet")
                    return LanguageTextDefGet("ExcelWorksheet", "Worksheet");

                if (control.Id == "mdRecalcWorkbook")
                    return LanguageTextDefGet("ExcelWorkbook2", "Workbook");

                if (control.Id == "tools")
                    return LanguageTextDefGet("Tools", "Tools");

                if (control.Id == "sheet")
                    return LanguageTextDefGet("SplitQueryBasedOnFilters", "Split");

                if (control.Id == "mdSlicer")
                    return LanguageTextDefGet("Splitter", "Splitter");

                if (control.Id == "mdHier")
                    return LanguageTextDefGet("Tree", "Tree");

                if (control.Id == "mdCache")
                    return LanguageTextDefGet("Cache", "Cache");

                if (control.Id == "mdEdgeData")
                    return LanguageTextDefGet("EdgeData", "Edge Data");

                if (control.Id == "mdQIC2")
                    return LanguageTextDefGet("Manage", "Manage");

                if (control.Id == "mdUseRecalcCache2")
                    return LanguageTextDefGet("CacheUse", "Use Cache");

                if (control.Id == "mdUseLocalMQ")
                    return LanguageTextDefGet("LocalMQUse", "Local MTQ");

                if (control.Id == "mdUseLocalDataset")
                    return LanguageTextDefGet("LocalDatasetUse", "Local Dataset");

                if (control.Id == "mdLocalDatasetFormula")
                    return LanguageTextDefGet("LocalDatasetFormula", "Dataset");

                if (control.Id == "mdDrilldown")
                    return LanguageTextDefGet("Drilldown", "Drilldown");

                if (control.Id == "mdPublishExcel")
                    return LanguageTextDefGet("PublishExcel", "Publish Workbook");

                if (control.Id == "mdWriteback")
                    return LanguageTextDefGet("Writeback", "Writeback");

                if (control.Id == "mnuOther")
                    return LanguageTextDefGet("Other", "Other");

                if (control.Id == "mdShowAudit")
                    return LanguageTextDefGet("Auditor", "Auditor");

                if (control.Id == "mdEmail")
                    return LanguageTextDefGet("EmailSend", "Send Email");

                if (control.Id == "mdGetSlicerValues")
                    return LanguageTextDefGet("GetSlicerValues", "Get Slicer Values");

                if (control.Id == "mdDetachFormula")
                    return LanguageTextDefGet("DetachFormulas", "Detach Formulas");

                if (control.Id == "mdDetachFormulaRange")
                    return LanguageTextDefGet("DetachFormulasRange", "Detach Formulas in Range");

                if (control.Id == "mdSolutions")
                    return LanguageTextDefGet("DataModelSolutions", "Solutions");

                if (control.Id == "mdDatamodelTableExportUI")
                    return LanguageTextDefGet("TableExport", "Table Export");

                if (control.Id == "mdConvertToDelayed")
                    return LanguageTextDefGet("DelayedFormulaConvertTo", "Convert To Delayed Formula");

                if (control.Id == "mdConvertFromDelayed")
                    return LanguageTextDefGet("DelayedFormulaConvertFrom", "Convert From Delayed Formula");

                if (control.Id == "mdRunTasksMakeTable")
                    return LanguageTextDefGet("RunTasksTemplate", "Run Tasks Template");

                if (control.Id == "mdDefaultToDelayed")
                    return LanguageTextDefGet("DelayedFormulas", "Delayed Formulas");

                if (control.Id == "mnuPreferences")
                    return LanguageTextDefGet("Preferences", "Preferences");

                // The exact outer id is matched here, ahead of the prefix test below, so the outer
                // Buttons menu is not treated as a category submenu.
                if (control.Id == "mnuButtons")
                    return LanguageTextDefGet("FormButtons", "Buttons");

                if (control.Id == "mnuFunctions")
                    return LanguageTextDefGet("Functions", "Functions");

                if (control.Id == "mdDefaultButton")
                    return LanguageTextDefGet("ButtonDefault", "Default Button");

                // These are the generated submenus (mnuButtons1, mnuButtons2, and so on), so they
                // match by prefix. This check comes after the exact mnuButtons id. Their tag holds
                // the ButtonType name written by GetButtonMacros.
                if (control.Id.StartsWith("mnuButtons"))
                {
                    // For example, a submenu generated with the tag Protection gets the Protection
                    // text. A tag that matches none of these falls through, and the submenu shows
                    // its id.
                    if (control.Tag == galrarix.XLAddin.Addin.ButtonType.Other.ToString())
                        return LanguageTextDefGet("Other", "Other");

                    if (control.Tag == galrarix.XLAddin.Addin.ButtonType.Protection.ToString())
                        return LanguageTextDefGet("Protection", "Protection");

                    if (control.Tag == galrarix.XLAddin.Addin.ButtonType.Cache.ToString())
                        return LanguageTextDefGet("Cache", "Cache");

                    if (control.Tag == galrarix.XLAddin.Addin.ButtonType.Navigation.ToString())
                        return LanguageTextDefGet("Navigation", "Navigation");

                    if (control.Tag == galrarix.XLAddin.Addin.ButtonType.None.ToString())
                        return LanguageTextDefGet("FunctionNone", "None");

                    if (control.Tag == galrarix.XLAddin.Addin.ButtonType.Recalculate.ToString())
                        return LanguageTextDefGet("ExcelRecalc", "Recalculate");

                    if (control.Tag == galrarix.XLAddin.Addin.ButtonType.Writeback.ToString())
                        return LanguageTextDefGet("Writeback", "Writeback");
                }

                // These are the generated function submenus, matched the same way. Their tag holds
                // the FunctionCategory name written by GetFunctionMenu.
                if (control.Id.StartsWith("mnuFunctions"))
                {
                    // Category names are compared with the same enum ToString values that
                    // GetFunctionMenu wrote into the tag.
                    if (control.Tag == galrarix.XLAddin.Addin.MenuFunctionAttribute.FunctionCategory.Other.ToString())
                        return LanguageTextDefGet("Other", "Other");

                    if (control.Tag == galrarix.XLAddin.Addin.MenuFunctionAttribute.FunctionCategory.Action.ToString())
                        return LanguageTextDefGet("SchedulerAction", "Action");

                    if (control.Tag == galrarix.XLAddin.Addin.MenuFunctionAttribute.FunctionCategory.MTQ.ToString())
                        return LanguageTextDefGet("SellarenlisedQueries", "Sellarenlised Queries");

                    if (control.Tag == galrarix.XLAddin.Addin.MenuFunctionAttribute.FunctionCategory.None.ToString())
                        return LanguageTextDefGet("FunctionNone", "None");

                    if (control.Tag == galrarix.XLAddin.Addin.MenuFunctionAttribute.FunctionCategory.Save.ToString())
                        return LanguageTextDefGet("Save", "Save");

                    if (control.Tag == galrarix.XLAddin.Addin.MenuFunctionAttribute.FunctionCategory.Writeback.ToString())
                        return LanguageTextDefGet("Writeback", "Writeback");


                }


            }

            // A control with no label here falls back to showing its id.
            return control.Id;
        }

        /// <summary>
        /// Called through the loadImage attribute for each image value in the XML. imageId is a
        /// resource name, and the helper turns it into a picture object for Office.
        /// </summary>
        public override object LoadImage(string imageId)
        {
            //  This method will build the icons needed for the ribbons.

            return CommandBarHelper.GetAssemblyImageIPictureDist(imageId);
        }

        /// <summary>
        /// Copies the pressed state of a toggle into mdSheetDrillthroughToSheet. Nothing else in
        /// this class changes that field.
        /// </summary>
        public void OnmdSheetDrillthrough(IRibbonControl control, bool pressed)
        {
            mdSheetDrillthroughToSheet = pressed;
        }

        public void OnShowSlicer(IRibbonControl control)
        {
            CTPManager.ShowSlicerCTP();
        }

        public void OnShowHier(IRibbonControl control)
        {
            CTPManager.ShowHierCTP();
        }

        public void OnShowSend(IRibbonControl control)
        {
            CTPManager.ShowSendCTP();
        }

        public void OnShowAudit(IRibbonControl control)
        {
            Menus.showWorkbookAuditUI();
        }

        

        public void OnShowFloatingToolbarDesigner(IRibbonControl control)
        {
            Commands.mdShowToolbarDesigner();
        }

        /// <summary>
        /// Opens the cache dialog for the active workbook, modal and owned by the Excel window, so
        /// the ribbon callback returns only after the dialog closes.
        /// </summary>
        public void OnShowQIC(IRibbonControl control)
        {
            WorkbookCacheUI q = new WorkbookCacheUI(StaticCore.Excel.ActiveWorkbook);
            q.ShowDialog(StaticCore.ExcelIWin32Window);
        }

        /// <summary>
        /// The restart control is enabled only while a user session exists. Every other control is
        /// always enabled.
        /// </summary>
        public bool GetEnabled(IRibbonControl control)
        {
            if (control.Tag == "mdRestartEngine")
            {
                return (StaticCore.UserSessionID != Guid.Empty);
            }
            return true;
        }

        /// <summary>
        /// Office calls this through the onLoad attribute when it loads the ribbon XML.
        /// </summary>
        public void OnLoad(ExcelDna.Integration.CustomUI.IRibbonUI ribbon)
        {
            // The ribbon is kept so that other code can call Invalidate and have labels and
            // checkbox states queried again.
            StaticCore.ExcelRibbon = ribbon;
        }

        /// <summary>
        /// Flips the split lock through Functions.mdLockSplit. OnLoad must already have stored the
        /// ribbon for the invalidate call that follows.
        /// </summary>
        public void OnLockToggle(IRibbonControl control)
        {
            galrarix.XLAddin.Functions.mdLockSplit();
            // Invalidate makes Office call GetLockLabel again, so the Lock/Unlock text follows the
            // new state.
            StaticCore.ExcelRibbon.Invalidate();
        }

        /// <summary>
        /// Returns literal, untranslated text: Lock while Functions._LockSplit is false, and Unlock
        /// while it is true.
        /// </summary>
        public string GetLockLabel(IRibbonControl control)
        {
            if (!galrarix.XLAddin.Functions._LockSplit)
                return "Lock";
            else
                return "Unlock";
        }

        /// <summary>
        /// For a checkBox, onAction passes the new checked state, which SetUseQIC stores and
        /// applies.
        /// </summary>
        public void mdToggleUseRecalcCache(ExcelDna.Integration.CustomUI.IRibbonControl control, bool pressed)
        {
            SetUseQIC(pressed);
        }

        public void mdToggleUseLocalMQ(ExcelDna.Integration.CustomUI.IRibbonControl control, bool pressed)
        {
            SetUseLocalMQ(pressed);
        }

        public void mdToggleUseLocalDataset(ExcelDna.Integration.CustomUI.IRibbonControl control, bool pressed)
        {
            SetUseLocalDataset(pressed);
        }

        /// <summary>
        /// The setting is saved as -1 for on and 0 for off. The Get methods read it back with
        /// Convert.ToBoolean, which treats any non-zero value as true. The in-memory flag is
        /// updated as well, so the change applies without a reload.
        /// </summary>
        public static void SetUseQIC(bool pressed)
        {
            // The value name is not the checkbox id mdUseRecalcCache2. GetUseRecalcCache reads
            // this same value name back.
            System.Windows.Forms.Application.UserAppDataRegistry.SetValue("mdToggleUseRecalcCache", ((pressed == true) ? -1 : 0));

            galrarix.XLAddin.Functions._RecalcCacheEnabled = pressed;
        }

        /// <summary>
        /// Uses the same store-and-apply pattern as SetUseQIC, under the value name
        /// mdToggleUseLocalMQ and the Functions._UseLocalMQ flag.
        /// </summary>
        public static void SetUseLocalMQ(bool pressed)
        {
            System.Windows.Forms.Application.UserAppDataRegistry.SetValue("mdToggleUseLocalMQ", ((pressed == true) ? -1 : 0));

            galrarix.XLAddin.Functions._UseLocalMQ = pressed;
        }

        /// <summary>
        /// Uses the same store-and-apply pattern, under the value name mdToggleUseLocalDataset and
        /// the Functions._UseLocalDataset flag.
        /// </summary>
        public static void SetUseLocalDataset(bool pressed)
        {
            System.Windows.Forms.Application.UserAppDataRegistry.SetValue("mdToggleUseLocalDataset", ((pressed == true) ? -1 : 0));

            galrarix.XLAddin.Functions._UseLocalDataset = pressed;
        }

        public void mdToggleDefaultToDelayed(ExcelDna.Integration.CustomUI.IRibbonControl control, bool pressed)
        {
            // Only the registry value is written here. GetDelayed reads it back whenever it is
            // needed.
            System.Windows.Forms.Application.UserAppDataRegistry.SetValue("ExcelDelayedFormulas", ((pressed == true) ? -1 : 0));
        }

        public static bool GetDelayed()
        {
            // A missing value reads as false, so the preference is off until it is first set.
            var x = System.Windows.Forms.Application.UserAppDataRegistry.GetValue("ExcelDelayedFormulas");
            return x != null && Convert.ToBoolean(x);
        }

        /// <summary>
        /// Reads the value written by SetUseQIC. Convert.ToBoolean gives true for the stored -1 and
        /// false for 0, and a missing value also gives false.
        /// </summary>
        public static bool GetUseRecalcCache()
        {
            var x = System.Windows.Forms.Application.UserAppDataRegistry.GetValue("mdToggleUseRecalcCache");
            return x != null && Convert.ToBoolean(x);
        }

        public static bool GetUseLocalMQ()
        {
            var x = System.Windows.Forms.Application.UserAppDataRegistry.GetValue("mdToggleUseLocalMQ");
            return x != null && Convert.ToBoolean(x);
        }

        public static bool GetUseLocalDataset()
        {
            var x = System.Windows.Forms.Application.UserAppDataRegistry.GetValue("mdToggleUseLocalDataset");
            return x != null && Convert.ToBoolean(x);
        }


        /// <summary>
        /// The getPressed callbacks read the registry each time Office asks rather than the
        /// in-memory flags, so each checkbox shows the stored value.
        /// </summary>
        public bool mdGetUseRecalcCache(ExcelDna.Integration.CustomUI.IRibbonControl control)
        {
            return GetUseRecalcCache();
        }

        public bool mdGetUseLocalMQ(ExcelDna.Integration.CustomUI.IRibbonControl control)
        {
            return GetUseLocalMQ();
        }

        public bool mdGetUseLocalDataset(ExcelDna.Integration.CustomUI.IRibbonControl control)
        {
            return GetUseLocalDataset();
        }
        public bool mdGetDefaultToDelayed(ExcelDna.Integration.CustomUI.IRibbonControl control)
        {

            return GetDelayed();
         }

        /// <summary>
        /// Looks up translated text by dictionary code, with a fallback. For example,
        /// LanguageTextDefGet("Tools", "Tools") returns the translation when one exists and Tools
        /// otherwise. With an empty default and no localization loaded, the code itself is
        /// returned.
        /// </summary>
        public string LanguageTextDefGet(string dictCode, string defaultValue)
        {
            try
            {
                // The localization is loaded on first use. If it is still unavailable, the default
                // text is returned, or the dictionary code when the default is empty.
                if (StaticCore._localization == null)
                {
                    // LanguageClassCheck gets one chance to load the localization before the
                    // method falls back.
                    StaticCore.LanguageClassCheck();
                    if (StaticCore._localization == null)
                    {
                        if (defaultValue.Length == 0)
                            return dictCode;
                        else
                            return defaultValue;
                    }
                }
                string x = StaticCore._localization.GetText(dictCode);
                // A result starting with "!!" means no translation was found. The default is
                // returned in that case, even when the default is empty.
                if (x.StartsWith("!!"))
                {
                    return defaultValue;
                }
                else
                {
                    return x;
                }
            }
            catch
            {
                // Any failure in the lookup falls back the same way as a missing localization.
                if (defaultValue.Length == 0)
                    return dictCode;
                else
                    return defaultValue;
            }
        }

        /// <summary>
        /// Makes sure the localization is loaded and hands it to the lookup list dialogs. The
        /// result is still null if LanguageClassCheck leaves StaticCore._localization unset.
        /// </summary>
        public galrarix.Windows.Localization LocalizationGet()
        {
            try
            {
                StaticCore.LanguageClassCheck();
                return StaticCore._localization;
            }
            catch
            {

            }

            // This returns null when loading the localization throws. The lookup lists are then
            // built with a null localization.
            return null;
        }


    }
}
