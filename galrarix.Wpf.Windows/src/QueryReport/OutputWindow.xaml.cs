/*
 * Edits a query's output columns: a tree shows the anchor table's fields from the gateway's schema
 * hierarchy, and a list shows the chosen outputs as OutputWindowItem rows. The main constructor
 * stores gateway, session and query, then Display resets parts of the query, validates it, fills
 * _outputCollection and builds the tree. Adds, deletes, moves and drags all change
 * _outputCollection, which OutputDetailsGet copies into _queryItem.output in screen order. OK
 * syncs and validates again and closes with a true result only if validation passes. Folders load
 * on first expand, and a find box shows a filtered copy of the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Windows.Interop;

using galrarix.Types;
using galrarix.Types.Field;
using galrarix.Query;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Wpf.Windows.Library;
using galrarix.Gateway;
using galrarix.Library;

using MessageBox = System.Windows.MessageBox;

namespace galrarix.Wpf.Windows.QueryReport
{
    /// <summary>
    /// Interaction logic for OutputWindow.xaml
    /// </summary>
    public partial class OutputWindow : Window
    {
        /// <summary>
        /// Supplies localization, the schema field hierarchy and query validation. It stays null
        /// after the parameterless constructor, so every method that reaches _gateway needs the
        /// three-argument constructor to have run.
        /// </summary>
        public galrarix.Gateway.Main _gateway = null;

        // data 
        public galrarix.Query.Command.Item _queryItem = null;
        /// <summary>
        /// Backs the output list, and its order is the output order. Display replaces it with a new
        /// instance and rebinds lvOutputs to it. Every add, delete and move goes through this
        /// collection, and _queryItem.output only catches up when OutputDetailsGet runs.
        /// </summary>
        private ObservableCollection<OutputWindowItem> _outputCollection = new ObservableCollection<OutputWindowItem>();
        /// <summary>
        /// Stays empty when the query had no outputs on opening. OutputAddItem checks its length
        /// before searching for the anchor, so an empty value turns off the Module-mode anchoring
        /// and leaves placement to the function rules.
        /// </summary>
        private string firstOrginalOutputFieldCodePath = "";

        // system
        public Guid _userSessionID;
        /// <summary>
        /// Null after the parameterless constructor. Both LanguageTextGet overloads test it and
        /// fall back to the raw key, so captions still show, only untranslated.
        /// </summary>
        private galrarix.Windows.Localization _localization = null;
        /// <summary>
        /// The one icon set handed to each tree node and each output row, so all of them draw from
        /// the same images.
        /// </summary>
        public List<galrarix.Wpf.Windows.Library.ImageListItem> _imageList;

        /// <summary>
        /// Shared between the two drag sources and the two drop targets. It holds the tree node or
        /// the output row that was selected when the drag began, and the drop handlers choose what
        /// to do by its runtime type.
        /// </summary>
        private object _dragItem;
        /// <summary>
        /// Press positions are taken with GetPosition(null), relative to the window. The mouse-move
        /// handlers read the same frame, so the difference is the real distance moved since the
        /// press.
        /// </summary>
        private Point _startPointSelection = new Point(0, 0);
        private Point _startPointOutputs = new Point(0, 0);

        #region Class

        /// <summary>
        /// Builds only the visual tree and the icons. Gateway, query and localization stay null and
        /// Display is not called, so the window opens with both lists empty.
        /// </summary>
        public OutputWindow()
        {
            // Must come first, because the controls named in the XAML (tvSelection, lvOutputs, the
            // buttons) are null until InitializeComponent runs.
            InitializeComponent();

            _imageList = galrarix.Wpf.Windows.Library.ImageList.GetStandardSet();
        }

        /// <summary>
        /// Keeps a reference to queryItem rather than a copy. Changes Display makes before
        /// validation (cleared top, reset functions) therefore land on the caller's object.
        /// </summary>
        public OutputWindow(galrarix.Gateway.Main gateway, Guid userSessionID, galrarix.Query.Command.Item queryItem)
        {
            try
            {
                // The XAML controls must exist before Display touches them.
                InitializeComponent();

                // Assigned before anything that can throw, so _queryItem is set even if the
                // localization call below fails.
                _queryItem = queryItem;

                _gateway = gateway;
                _userSessionID = userSessionID;
                // Goes through _gateway.server. A null gateway throws here, the catch logs it, and
                // Display is never reached, so the window opens empty.
                _localization = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());
                _imageList = galrarix.Wpf.Windows.Library.ImageList.GetStandardSet();
                // The nested null checks let a query without outputs leave the anchor path empty,
                // with no exception.
                if (queryItem != null)
                {
                    if (queryItem.output != null)
                    {
                        if (queryItem.output.items.Count >= 1)
                        {
                            // The field that was first when the dialog opened. In Module mode it
                            // anchors where new fields are inserted.
                            firstOrginalOutputFieldCodePath = queryItem.output.items[0].codePath;
                        }
                    }
                }
                // Runs last because it reads _queryItem, _gateway, _localization and _imageList,
                // all of which are set above.
                Display();
            }
            catch (Exception ex)
            { 
                // Every handler in the window reports errors the same way, through
                // Debug.Log.ShowError with the class and method name and the exception message.
                // The window stays open, and whatever state was reached before the exception is
                // kept.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Resolves a localization key to display text. Without localization it returns the key
        /// unchanged, for example "ButtonOK".
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null)
                return text;

            return _localization.GetText(text);
        }

        /// <summary>
        /// The overload with one parameter. It passes p1 to the localization object, which builds
        /// the final text.
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            // Without localization the key itself is shown, followed by p1 when p1 is not empty.
            if (_localization == null)
                return text + (" " + p1).TrimStart();

            // With localization present, p1 goes to GetText together with the key. How it is
            // placed in the text depends on GetText.
            return _localization.GetText(text, p1);
        }

        /// <summary>
        /// Rebuilds the whole dialog from _queryItem. It resets context menus and captions, clears
        /// top, normalizes output functions, validates, builds one row per output plus the row
        /// template, then fills the selection tree. Title is set here, and the tree step then
        /// appends the table name to it. So calling Display again does not pile up table names in
        /// the title.
        /// </summary>
        public void Display()
        {
            try
            {
                // Menus start empty. Their entries are created in the ContextMenuOpening handlers
                // each time a menu opens.
                tvSelection.ContextMenu = new ContextMenu();
                // Both controls accept drops. Tree nodes dropped on the list become outputs, and
                // outputs dropped on the tree are removed.
                tvSelection.AllowDrop = true;
                lvOutputs.ContextMenu = new ContextMenu();
                lvOutputs.AllowDrop = true;

                // language
                btCancel.Content = LanguageTextGet("ButtonCancel");
                // The captions are read through LanguageTextGet, so they fall back to the raw keys
                // when no localization was created.
                btOK.Content = LanguageTextGet("ButtonOK");
                btFilter.Content = LanguageTextGet("Filter");
                // Resets the title before SelectionTreeDisplayTableRootNodes adds " / " and the
                // table description to it.
                this.Title = LanguageTextGet("Outputs");

                // reset the top filter
                _outputCollection = new ObservableCollection<OutputWindowItem>();
                // The top-N limit is cleared every time the dialog is shown, so it does not carry
                // over into this edit.
                _queryItem.filter.top = 0;
                // Cleared together with top, so a percent flag cannot stay set without a count.
                _queryItem.filter.topPercent = false;

                // correct counts
                if (_queryItem.mode == QueryMode.Module)
                {
                    // Module mode keeps only None, Sum, Expression and Group. Each count variant,
                    // Min, Max and Percent is turned back into None. For example, an output with
                    // Count becomes a plain None output. Values with no case here, such as
                    // SumExpression, are left to the steps below.
                    foreach (galrarix.Query.Command.OutputItem outputItem in _queryItem.output.items)
                    {
                        // The switch has no default branch, so a function value not listed is left
                        // untouched.
                        switch (outputItem.function)
                        {
                            case OutputFunction.Count:
                            case OutputFunction.CountDuplicates:
                            case OutputFunction.CountDistinct:
                            case OutputFunction.CountTotalDistinct:
                            case OutputFunction.CountOccurances:
                            case OutputFunction.Min:
                            case OutputFunction.Max:
                            case OutputFunction.Percent:
                                // Changes the OutputItem in place inside _queryItem.output, before
                                // any validation runs.
                                outputItem.function = OutputFunction.None;
                                break;
                            // Listed only to show these functions are kept as they are.
                            case OutputFunction.None:
                            case OutputFunction.Sum:
                            case OutputFunction.Expression:
                            case OutputFunction.Group:
                                break;
                        }
                    }
                }

                // correct sum expressions
                bool hasSumExpression = false;
                // A quick first pass. The removal loop below runs only when at least one
                // SumExpression exists, in any mode.
                foreach (galrarix.Query.Command.OutputItem outputItem in _queryItem.output.items)
                {
                    if (outputItem.function == OutputFunction.SumExpression)
                    {
                        hasSumExpression = true;
                        break;
                    }
                }
                // Holds only when the scan above found a SumExpression.
                if (hasSumExpression)
                {
                    // Each pass removes at most one SumExpression, since changing the list inside
                    // foreach would throw on the next step. With 100 passes, at most 100 such
                    // items are removed.
                    for(int i = 0; i < 100; i++)
                    {
                        // Restarts enumeration from the start of the list on each pass. After a
                        // removal the foreach is left at once with break, before it can step over
                        // the changed list.
                        foreach (galrarix.Query.Command.OutputItem outputItem in _queryItem.output.items)
                        {
                            if (outputItem.function == OutputFunction.SumExpression)
                            {
                                _queryItem.output.items.Remove(outputItem);
                                break;
                            }
                        }
                    }
                }

                // validate the model
                _gateway.query.Validate(_userSessionID, ref _queryItem, ValidLevel.FullPredicateCreation, ValidDetails.OneLine);
                // Validates a clone at FullModelPopulation, a deeper level than the one used on
                // _queryItem. This clone is only used to build row descriptions, so whatever this
                // validation does to the model stays in the copy.
                galrarix.Query.Command.Item validatedQueryItem = _queryItem.Clone();
                // Neither Validate result is checked. Display builds the rows even when the query
                // does not validate, and the OK button is where a validation failure stops the
                // dialog.
                _gateway.query.Validate(_userSessionID, ref validatedQueryItem, ValidLevel.FullModelPopulation, ValidDetails.OneLine);

                

                // set the window items from the query definition
                for (int i = 0; i < _queryItem.output.items.Count; i++)
                {
                    // Row i wraps _queryItem's own output item, while its description comes from
                    // the clone's item at the same index.
                    galrarix.Query.Command.OutputItem outputItem = _queryItem.output.items[i];
                    // Indexes into the validated clone line up with _queryItem. This assumes
                    // validation neither adds nor removes outputs.
                    string description = galrarix.Query.Library.Output.GetDescription(validatedQueryItem, validatedQueryItem.output.items[i]);
                     
                    // Rows built here get their position i as index. Rows added later by
                    // OutputAddItem and OutputAddExpression get -1.
                    OutputWindowItem OutputWindowItem = new OutputWindowItem(i, description, _queryItem, outputItem, _localization, _imageList);
                    _outputCollection.Add(OutputWindowItem);
                }

                #region write outputs to screen

                // Row template built in code. It is a horizontal StackPanel holding, left to
                // right, a 16x16 icon, a 200-wide description, a 20-wide "..." button and a
                // 150-wide attributes text.
                var stackPanelFactory = new FrameworkElementFactory(typeof(StackPanel));
                stackPanelFactory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

                // The names imageBox, txdescription, lookupButton and txOutputMode identify the
                // parts inside each generated row.
                var imageFactory = new FrameworkElementFactory(typeof(Image));
                imageFactory.Name = "imageBox";
                // The bindings name the row properties icon, description, tag and attributes as
                // strings. If one of those properties is renamed, WPF reports a binding error in
                // its trace output and does not throw, so that cell just shows nothing.
                imageFactory.SetValue(System.Windows.Controls.Image.SourceProperty, new Binding("icon"));
                imageFactory.SetValue(FrameworkElement.WidthProperty, 16.0);
                imageFactory.SetValue(FrameworkElement.HeightProperty, 16.0);

                // A TextBlock is what the drag and drop code hit-tests. Row drags start only on
                // this text or the attributes text, and drops find their target row by this text.
                var textboxFactory = new FrameworkElementFactory(typeof(TextBlock));
                textboxFactory.Name = "txdescription";
                textboxFactory.SetBinding(TextBlock.TextProperty, new Binding("description"));
                textboxFactory.SetValue(WidthProperty, 200.0);
                
                // The per-row "..." button opens the options window for that row without needing
                // it to be selected first.
                var buttonFactory = new FrameworkElementFactory(typeof(Button));
                buttonFactory.Name = "lookupButton";
                buttonFactory.SetValue(Button.ContentProperty, "...");
                buttonFactory.SetValue(FrameworkElement.WidthProperty, 20.0);
                // OutputLookup_Click passes the Tag to OutputOptionsWindow, which does nothing
                // unless the value is an OutputWindowItem. So tag must return the row itself for
                // the button to act.
                buttonFactory.SetBinding(FrameworkElement.TagProperty, new Binding("tag"));
                // The handler is attached through the factory, so each generated row's button is
                // wired to OutputLookup_Click.
                buttonFactory.AddHandler(Button.ClickEvent, new RoutedEventHandler(this.OutputLookup_Click));
                buttonFactory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Bottom);

                // Shows the row's attributes text next to the description. Its left padding of 5
                // separates it from the button.
                var txAttributefactory = new FrameworkElementFactory(typeof(TextBlock));
                txAttributefactory.Name = "txOutputMode";
                txAttributefactory.SetBinding(TextBlock.TextProperty, new Binding("attributes"));
                txAttributefactory.SetValue(TextBlock.PaddingProperty, new Thickness(5, 0, 0, 0));
                txAttributefactory.SetValue(WidthProperty, 150.0);

                stackPanelFactory.AppendChild(imageFactory);
                stackPanelFactory.AppendChild(textboxFactory);
                stackPanelFactory.AppendChild(buttonFactory);
                stackPanelFactory.AppendChild(txAttributefactory);

                // The template is created again on each Display call and replaces any earlier one.
                var template = new DataTemplate();
                template.VisualTree = stackPanelFactory;

                // With Source set and no Path, the binding gives the collection itself to
                // ItemsSource.
                Binding OutputItemsBinding = new Binding();
                // Because the source is an ObservableCollection, Insert, Add, Remove and Move show
                // up in the list at once. The Items.Refresh calls elsewhere make the view read the
                // rows again after their properties change.
                OutputItemsBinding.Source = _outputCollection; 

                this.lvOutputs.ItemTemplate = template;
                // Rebinding is needed here because Display made a new collection. Without it the
                // list would keep showing the previous instance.
                this.lvOutputs.SetBinding(ItemsControl.ItemsSourceProperty, OutputItemsBinding);
                #endregion

                // display the selection tree
                SelectionTreeDisplayTableRootNodes();
            }
            catch (Exception ex)
            {
                // On failure the dialog keeps whatever part of the setup finished before the
                // exception.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the output menu each time it opens, so the entries match the current selection
        /// and row count. With no rows, only the add-expression entry is offered.
        /// </summary>
        private void lvOutputs_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            try
            {
                ContextMenu contextMenu = lvOutputs.ContextMenu;
                contextMenu.Items.Clear();
                OutputWindowItem outputWindowItem = null;
                // SelectedIndex is -1 when nothing is selected. outputWindowItem then stays null
                // and the sorting entry is left out.
                if (lvOutputs.SelectedIndex >= 0)
                {
                    outputWindowItem = lvOutputs.SelectedItem as OutputWindowItem;
                }

                // Options, move and delete entries appear only when there is at least one row.
                if (lvOutputs.Items.Count > 0)
                {
                    // The name strings given here are the ones MenuExecute switches on. A new
                    // entry needs a matching case there, or clicking it does nothing.
                    galrarix.Wpf.Windows.Library.Menu.ItemCreate(contextMenu, "outputOptions", LanguageTextGet("Options"), "Attribute", this.MenuExecute);
                    if (outputWindowItem != null)
                    {
                        // Sorting is not offered for expressions.
                        if (outputWindowItem.outputItem.function != OutputFunction.Expression)
                            galrarix.Wpf.Windows.Library.Menu.ItemCreate(contextMenu, "outputSorting", LanguageTextGet("DataSorting"), "SortAscending", this.MenuExecute);
                    }
                    galrarix.Wpf.Windows.Library.Menu.ItemCreate(contextMenu, "", "--", "");
                    // Move up is offered only when the selected row is not the first, and move
                    // down only when it is not the last.
                    if (lvOutputs.SelectedIndex > 0)
                        galrarix.Wpf.Windows.Library.Menu.ItemCreate(contextMenu, "outputMoveUp", LanguageTextGet("ItemMoveUp"), "Navigate_Up", this.MenuExecute);
                    // With no selection, SelectedIndex is -1. That is less than Count - 1, so
                    // "move down" is still listed, for example with three rows -1 < 2. MenuExecute
                    // then returns because SelectedItem is null.
                    if (lvOutputs.SelectedIndex < lvOutputs.Items.Count - 1)
                        galrarix.Wpf.Windows.Library.Menu.ItemCreate(contextMenu, "outputMoveDown", LanguageTextGet("ItemMoveDown"), "Navigate_Down", this.MenuExecute);
                    galrarix.Wpf.Windows.Library.Menu.ItemCreate(contextMenu, "", "--", "");

                    // Delete is offered even with no selection. OutputDeleteItem returns false for
                    // a null item, so the click is harmless.
                    galrarix.Wpf.Windows.Library.Menu.ItemCreate(contextMenu, "outputDelete", LanguageTextGet("Delete"), "Delete", this.MenuExecute);
                    galrarix.Wpf.Windows.Library.Menu.ItemCreate(contextMenu, "outputDeleteAll", LanguageTextGet("DeleteAll"), "Delete", this.MenuExecute);
                }
                galrarix.Wpf.Windows.Library.Menu.ItemCreate(contextMenu, "", "--", "");
                // Offered even when the list is empty. OutputAddExpression appends when nothing is
                // selected.
                galrarix.Wpf.Windows.Library.Menu.ItemCreate(contextMenu, "outputExpressionAdd", LanguageTextGet("QueryExpressionAdd"), "Expression", this.MenuExecute);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// The tree menu always shows the same two entries. The action methods check the selection
        /// themselves: a single add needs a selected node, and "output all" falls back to the first
        /// root.
        /// </summary>
        private void tvSelection_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            try
            {
                ContextMenu contextMenu = tvSelection.ContextMenu;
                contextMenu.Items.Clear();
                // This menu is attached to tvSelection, so the single add takes
                // tvSelection.SelectedItem, even though the find tree may be the one showing.
                galrarix.Wpf.Windows.Library.Menu.ItemCreate(contextMenu, "selectionOutputItem", LanguageTextGet("Output"), "Navigate_Right", this.MenuExecute);
                galrarix.Wpf.Windows.Library.Menu.ItemCreate(contextMenu, "selectionOutputAll", LanguageTextGet("OutputAll"), "Navigate_Right2", this.MenuExecute);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Dispatches on the clicked MenuItem's Name. Names without a case fall through the switch
        /// and nothing happens.
        /// </summary>
        public void MenuExecute(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Calls that do not come from a MenuItem are ignored.
                MenuItem mi = sender as MenuItem;
                if (mi == null)
                {
                    return;
                }
                // The names match the ones given to Menu.ItemCreate in the two ContextMenuOpening
                // handlers.
                switch (mi.Name)
                {
                    // Options and sorting open the same window. The bool only picks the Normal or
                    // the Sorting category.
                    case "outputOptions": OutputOptionsWindow(lvOutputs.SelectedItem, false); break;
                    case "outputSorting": OutputOptionsWindow(lvOutputs.SelectedItem, true); break;
                    // Goes through the default-position overload, so the new output is placed by
                    // OutputAddItem's function rules.
                    case "selectionOutputItem": OutputAddItem(tvSelection.SelectedItem); break;
                    // Adds each eligible column at the selected level that is not already an
                    // output.
                    case "selectionOutputAll": SelectionTreeOutputAll(); break;
                    case "outputDelete": OutputDeleteItem(lvOutputs.SelectedItem); break;
                    // Uses OutputDeleteItem for every row instead of clearing the collection.
                    // Linked filters are therefore reset and sort ranks renumbered one row at a
                    // time.
                    case "outputDeleteAll":
                        // Each delete also clears links and compacts the sort ranks. The cap of
                        // 10000 bounds the loop.
                        for (int y = 0; y < 10000; y++)
                        {
                            // Each delete removes Items[0], so the loop runs once per row and
                            // stops when the list is empty.
                            if (lvOutputs.Items.Count == 0)
                                break;
                            // If OutputDeleteItem ever fails to remove the row, the same row is
                            // tried again on each pass until the cap ends the loop.
                            OutputDeleteItem(lvOutputs.Items[0]);
                        }
                        break;
                    case "outputMoveUp":
                        {
                            // Return leaves the method instead of just the switch. Here that has
                            // the same effect, since nothing follows the switch.
                            if (lvOutputs.SelectedItem == null)
                                return;
                            if (lvOutputs.SelectedIndex == 0)
                                return;
                            // Both arguments read SelectedIndex before the move, so they are
                            // consistent. For example, with index 2 selected, the row moves to 1
                            // and the row that was at 1 moves down to 2.
                            _outputCollection.Move(lvOutputs.SelectedIndex, lvOutputs.SelectedIndex - 1);
                            lvOutputs.Items.Refresh();
                            break;
                        }
                    case "outputMoveDown":
                        {
                            if (lvOutputs.SelectedItem == null)
                                return;
                            if (lvOutputs.SelectedIndex == lvOutputs.Items.Count - 1)
                                return;
                            // The mirror of move up. With index 1 of three rows selected, the row
                            // goes to 2 and the last row moves up to 1.
                            _outputCollection.Move(lvOutputs.SelectedIndex, lvOutputs.SelectedIndex + 1);
                            lvOutputs.Items.Refresh();
                            break;
                        }
                    // The new expression goes after the selected row, and its options window opens
                    // right away.
                    case "outputExpressionAdd": OutputAddExpression(); break;                     
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Returns true when any filter on the same code path uses the Restricted operator. The
        /// string comparison is ordinal and case-sensitive. The tree builders use the result only
        /// to color a node gray.
        /// </summary>
        public bool SelectionTreeNodeIsRestrictedInFilters(string codePath)
        {
            foreach (FilterItem filterItem in _queryItem.filter.items)
            {
                // Returns on the first match. A field with several filters needs only one of them
                // to be Restricted.
                if (filterItem.codePath.Equals(codePath) && filterItem.op == FilterOperator.Restricted)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Adds every eligible column at the chosen level of the tree. A folder means its children,
        /// a plain field means its siblings, and a node with no field item means its own children.
        /// With nothing selected it uses the first root node.
        /// </summary>
        public void SelectionTreeOutputAll()
        {
            try
            {
                // Works only on tvSelection, even when the find tree is the one visible.
                TreeViewWithIcons treeNode = tvSelection.SelectedItem as TreeViewWithIcons;
                if (treeNode == null)
                {
                    // An empty tree shows the "add some outputs" message and adds nothing.
                    if (tvSelection.Items.Count < 1)
                    {
                        MessageBox.Show(LanguageTextGet("QueryBuiderAddSomeOutputs"), LanguageTextGet("ItemSelectionIsInvalid"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                    // The first root is the super-field node when the product has an active super
                    // field, because that node is added before all the others.
                    treeNode = tvSelection.Items[0] as TreeViewWithIcons;
                    if (treeNode == null)
                    {
                        return;
                    }
                }
                // The placeholder child has a null Tag, so a selected placeholder stops here.
                galrarix.Types.Field.HierarchyNode hierarchyNode = treeNode.Tag as galrarix.Types.Field.HierarchyNode;
                if (hierarchyNode == null)
                    return;

                ItemCollection itemCollection = null;
                // A node with no field item goes to the else branch and uses its own children.
                if (hierarchyNode.fieldItem != null)
                {
                    // Only direct children are used. Subfolders inside the folder are not
                    // searched, and OutputAddCheck refuses them because they are not columns.
                    if (hierarchyNode.fieldItem.category == galrarix.Schema.Field.Category.Folder)
                    {
                        // A collapsed folder that has never been opened is loaded first, so
                        // "output all" covers its real fields.
                        if (treeNode.Items.Count == 1 && (treeNode.Items[0] as TreeViewWithIcons).Name.Equals("_dummy"))
                            SelectionTreeDisplayTableChildNodes(treeNode);
                        // After any lazy load above, this collection holds the real children
                        // instead of the placeholder.
                        itemCollection = treeNode.Items;
                    }
                    else
                    {
                        // For a plain field, its siblings are output. At the root level that means
                        // the tree's own items.
                        if (treeNode.Parent == null)
                            itemCollection = tvSelection.Items;
                        else if (treeNode.Parent is TreeView)
                            itemCollection = ((TreeView)treeNode.Parent).Items;
                        else
                            itemCollection = ((TreeViewWithIcons)treeNode.Parent).Items;
                    }
                }
                else
                {
                    // Covers nodes without a field item, so their direct children are the
                    // candidates.
                    itemCollection = treeNode.Items;
                }

                // A null collection here only comes from a TreeView parent with no items, so
                // nothing is added.
                if (itemCollection == null)
                    return;

                // The foreach casts every item to TreeViewWithIcons. All nodes this window creates
                // are of that type. A different item type would throw and end the loop, and the
                // catch would log it.
                foreach (TreeViewWithIcons itemTreeNode in itemCollection)
                {
                    // Skips the "_dummy" placeholders, which have a null Tag.
                    if (itemTreeNode.Tag != null)
                    {
                        galrarix.Types.Field.HierarchyNode itemHierarchyNode = itemTreeNode.Tag as galrarix.Types.Field.HierarchyNode;
                        // Passes showMessage false, so folders and Select-restricted columns are
                        // skipped without a message box for each one.
                        if (OutputAddCheck(itemHierarchyNode, false))
                        {
                            bool found = false;
                            // Fields already present (expressions aside) are skipped, so running
                            // this twice adds no duplicates.
                            for (int i = 0; i < _outputCollection.Count; i++)
                            {
                                // Expressions are left out of the duplicate check, because their
                                // code paths are generated and never match a field.
                                if (_outputCollection[i].outputItem.function != OutputFunction.Expression)
                                    if (_outputCollection[i].outputItem.codePath.Equals(itemHierarchyNode.fieldItem.codePath))
                                    {
                                        found = true;
                                        break;
                                    }
                            }
                            // Only fields not yet present are added. Running "output all" twice
                            // gives the same list as running it once.
                            if (!found)
                            {
                                // Each field added this way costs one validation call to the
                                // gateway in OutputAddItem, so a folder with n columns means n
                                // validations.
                                OutputAddItem(itemTreeNode);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Builds the root level of the selection tree from the query's field hierarchy. An
        /// optional super-field node comes first, then the visible subject and field nodes in
        /// hierarchy order. Folders get a placeholder child to load them later, and nodes already
        /// nested in the hierarchy are added at once.
        /// </summary>
        public void SelectionTreeDisplayTableRootNodes()
        {
            try
            {
                // Reused for each node. It is reset at the top of the loop so a skipped node
                // cannot reach the nested-node step with the previous node's value.
                galrarix.Wpf.Windows.Library.TreeViewWithIcons newTreeViewItem = null;

                // get the anchor query details
                galrarix.Query.Editor.MainDetails details = (galrarix.Query.Editor.MainDetails)_queryItem.details;
                // The anchor table name is added to the title every time this runs.
                this.Title += " / " + details.table.description;

                // Filled by GetHierarchy, which is asked for the query's root level. Here no
                // parent field item is given, while the child loader passes one.
                galrarix.Types.Field.Hierarchy hierarchyInfo;
                // When the hierarchy fails to load, the method returns before the tree is cleared,
                // so any tree already shown stays as it was.
                if (!_gateway.schema.table.field.GetHierarchy(_userSessionID, _queryItem, out hierarchyInfo, false, true))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Get field root hierarchy list failed!\r\nPlease check the filter values are valid.");
                    return;
                }

                // Clearing happens only after the hierarchy loaded, so the old tree is replaced in
                // one step.
                this.tvSelection.Items.Clear();
                this.tvSelection.ItemsSource = null;

                // add super node
                if (details != null)
                    if (details.product != null)
                        if(details.product.superField != null)
                            if (details.product.superField.active)
                            {
                                // The super node uses the "Company" icon and a fresh Guid on each
                                // build. It is a field node but gets no placeholder.
                                string iconKey = "Company";
                                galrarix.Types.Field.HierarchyNode superHierarchyNode = new galrarix.Types.Field.HierarchyNode(galrarix.Types.Field.HierarchyCategory.FieldItem, Guid.NewGuid(), details.product.superField.field.code, details.product.superField.field.description);
                                // The code path is the bare field code. OutputAddItem builds the
                                // output from codePath, so a super-field output refers to that
                                // code.
                                superHierarchyNode.codePath = details.product.superField.field.code;
                                superHierarchyNode.fieldItem = details.product.superField.field;
                                newTreeViewItem = new galrarix.Wpf.Windows.Library.TreeViewWithIcons(details.product.superField.field.description, iconKey, superHierarchyNode, _imageList);
                                // Added before the normal roots, which is why "output all" with no
                                // selection starts from the super node when it exists.
                                this.tvSelection.Items.Add(newTreeViewItem);
                            }

                // add normal root nodes
                foreach (galrarix.Types.Field.HierarchyNode hierarchyNode in hierarchyInfo.nodes)
                {
                    // Cleared for each node. A category the switch does not handle leaves it null,
                    // and that node is then neither added nor descended into.
                    newTreeViewItem = null;
                    // Only the Subject and FieldItem categories create nodes. Other categories are
                    // skipped without a message.
                    switch (hierarchyNode.category)
                    {
                        case HierarchyCategory.Subject:
                            {
                                // Inside a switch in a foreach, continue moves on to the next
                                // hierarchy node. Invisible nodes and their whole subtree are
                                // therefore skipped.
                                if (!hierarchyNode.visible)
                                    continue;
                                newTreeViewItem = new galrarix.Wpf.Windows.Library.TreeViewWithIcons(hierarchyNode.description, hierarchyNode.iconKey, hierarchyNode, _imageList);
                                this.tvSelection.Items.Add(newTreeViewItem);
                                break;
                            }
                        case HierarchyCategory.FieldItem:
                            {
                                if (!hierarchyNode.visible)
                                    continue;
                                string iconKey = hierarchyNode.iconKey;
                                // Folders always start with FolderClosed. The Expanded and
                                // Collapsed handlers switch the key between FolderOpen and
                                // FolderClosed, and the find code reads "FolderClosed" as meaning
                                // not loaded yet.
                                if (hierarchyNode.fieldItem.category == galrarix.Schema.Field.Category.Folder)
                                    iconKey = "FolderClosed";
                                newTreeViewItem = new galrarix.Wpf.Windows.Library.TreeViewWithIcons(hierarchyNode.description, iconKey, hierarchyNode, _imageList);
                                this.tvSelection.Items.Add(newTreeViewItem);
                                if (hierarchyNode.fieldItem.category == galrarix.Schema.Field.Category.Folder)
                                {
                                    // A placeholder child makes the folder show an expander before
                                    // its children are loaded.
                                    galrarix.Wpf.Windows.Library.TreeViewWithIcons tempWorksheetTreeViewItem = new galrarix.Wpf.Windows.Library.TreeViewWithIcons("...", "", null, null);
                                    // "_dummy" is the marker that tvSelection_Expanded and
                                    // SelectionTreeOutputAll look for to decide whether the folder
                                    // still needs loading.
                                    tempWorksheetTreeViewItem.Name = "_dummy";
                                    newTreeViewItem.Items.Add(tempWorksheetTreeViewItem);
                                    // The handlers are attached only to folder nodes. Plain fields
                                    // get no expand handling.
                                    newTreeViewItem.Expanded += new RoutedEventHandler(tvSelection_Expanded);
                                    newTreeViewItem.Collapsed += new RoutedEventHandler(tvSelection_Collapsed);
                                }
                                else
                                {
                                    // Fields that have a Restricted filter are shown in gray. They
                                    // can still be added.
                                    if (SelectionTreeNodeIsRestrictedInFilters(hierarchyNode.codePath))
                                    {
                                        newTreeViewItem.Foreground = System.Windows.Media.Brushes.Gray;
                                    }
                                }
                                break;
                            }
                    }
                    // Nodes the hierarchy already nests under this one are added now through
                    // SelectionTreeDisplaySubNodes, with no further gateway calls.
                    if (newTreeViewItem != null)
                        if (hierarchyNode.nodes.Count > 0)
                            SelectionTreeDisplaySubNodes(newTreeViewItem, hierarchyNode);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Loads one folder's children on demand. It asks GetHierarchy for the folder's field item,
        /// replaces the placeholder with the returned nodes, and applies the same visibility, icon,
        /// placeholder and gray rules as the root builder. It is called from the Expanded handler
        /// and from "output all".
        /// </summary>
        public void SelectionTreeDisplayTableChildNodes(galrarix.Wpf.Windows.Library.TreeViewWithIcons treeParentNode)
        {
            try
            {
                galrarix.Wpf.Windows.Library.TreeViewWithIcons newTreeNode = null;

                // get the field list
                if (treeParentNode.Tag == null) 
                    return;
                galrarix.Types.Field.HierarchyNode hierarchyNode = treeParentNode.Tag as galrarix.Types.Field.HierarchyNode;
                if (hierarchyNode == null) 
                    return;

                galrarix.Types.Field.Hierarchy hierarchyInfo;
                // The folder's field item is passed as the parent, so only that level is returned.
                if (!_gateway.schema.table.field.GetHierarchy(_userSessionID, _queryItem, out hierarchyInfo, false, true, hierarchyNode.fieldItem))
                {
                    // When the query status is Invalid, the usual cause is a bad filter value, so
                    // the user is asked to fix the filters instead of being shown a broken-link
                    // error.
                    if (_queryItem.status.category == galrarix.Query.Status.Category.Invalid)
                    {
                        MessageBox.Show("Please correct the filters values before trying open this node.\r\n\r\n" + _queryItem.status.message, LanguageTextGet("FilterValueInvalid"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    // Marks the folder in red, so the broken link stays visible after the error is
                    // closed.
                    treeParentNode.textBlock.Foreground = System.Windows.Media.Brushes.Red;
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Sorry, but the link to the table is broken so it's details can not be displayed\r\n" + _queryItem.status.message);
                    return;
                }
                // Clears the "_dummy" placeholder. This runs only after the hierarchy loaded, so
                // when loading fails the node keeps its placeholder and can be tried again.
                treeParentNode.Items.Clear();
                // Read from the folder's field item. For a folder node this is non-null, since
                // only folder field nodes get the Expanded handler that leads here.
                string parentCodePath = hierarchyNode.fieldItem.codePath;

                // Same per-node rules as the root builder. Invisible nodes are skipped, folders
                // get FolderClosed and a placeholder, and restricted columns turn gray.
                foreach (galrarix.Types.Field.HierarchyNode subHierarchyNode in hierarchyInfo.nodes)
                {
                    newTreeNode = null;
                    switch (subHierarchyNode.category)
                    {
                        case HierarchyCategory.Subject:
                            {
                                if (!subHierarchyNode.visible)
                                    continue;
                                newTreeNode = new galrarix.Wpf.Windows.Library.TreeViewWithIcons(subHierarchyNode.description, subHierarchyNode.iconKey, subHierarchyNode, _imageList);
                                treeParentNode.Items.Add(newTreeNode);
                                break;
                            }
                        case HierarchyCategory.FieldItem:
                            {
                                if (!subHierarchyNode.visible)
                                    continue;
                                string iconKey = subHierarchyNode.iconKey;
                                if (subHierarchyNode.fieldItem.category == galrarix.Schema.Field.Category.Folder)
                                    iconKey = "FolderClosed";
                                newTreeNode = new galrarix.Wpf.Windows.Library.TreeViewWithIcons(subHierarchyNode.description, iconKey, subHierarchyNode, _imageList);
                                treeParentNode.Items.Add(newTreeNode);
                                if (subHierarchyNode.fieldItem.category == galrarix.Schema.Field.Category.Folder)
                                {
                                    galrarix.Wpf.Windows.Library.TreeViewWithIcons tempWorksheetTreeViewItem = new galrarix.Wpf.Windows.Library.TreeViewWithIcons("...", "", null, null);
                                    tempWorksheetTreeViewItem.Name = "_dummy";
                                    newTreeNode.Items.Add(tempWorksheetTreeViewItem);
                                    newTreeNode.Expanded += new RoutedEventHandler(tvSelection_Expanded);
                                    newTreeNode.Collapsed += new RoutedEventHandler(tvSelection_Collapsed);
                                }
                                else
                                {
                                    if (SelectionTreeNodeIsRestrictedInFilters(subHierarchyNode.codePath))
                                    {
                                        newTreeNode.Foreground = System.Windows.Media.Brushes.Gray;
                                    }
                                }
                                break;
                            }
                    }
                    if (newTreeNode != null)
                        if (subHierarchyNode.nodes.Count > 0)
                            SelectionTreeDisplaySubNodes(newTreeNode, subHierarchyNode);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Adds nodes the hierarchy data already holds under parentNode, without calling the
        /// gateway. It recurses once per nesting level, so the depth follows how deep the returned
        /// hierarchy is.
        /// </summary>
        public void SelectionTreeDisplaySubNodes(galrarix.Wpf.Windows.Library.TreeViewWithIcons treeParentNode, galrarix.Types.Field.HierarchyNode parentNode)
        {
            try
            {
                galrarix.Wpf.Windows.Library.TreeViewWithIcons newTreeViewItem = null;

                // Children are added in the order the hierarchy lists them.
                foreach (galrarix.Types.Field.HierarchyNode hierarchyNode in parentNode.nodes)
                {
                    newTreeViewItem = null;
                    switch (hierarchyNode.category)
                    {
                        case HierarchyCategory.Subject:
                            {
                                if (!hierarchyNode.visible)
                                    continue;
                                newTreeViewItem = new galrarix.Wpf.Windows.Library.TreeViewWithIcons(hierarchyNode.description, hierarchyNode.iconKey, hierarchyNode, _imageList);
                                treeParentNode.Items.Add(newTreeViewItem);
                                break;
                            }
                        case HierarchyCategory.FieldItem:
                            {
                                if (!hierarchyNode.visible)
                                    continue;
                                string iconKey = hierarchyNode.iconKey;
                                if (hierarchyNode.fieldItem.category == galrarix.Schema.Field.Category.Folder)
                                    iconKey = "FolderClosed";
                                newTreeViewItem = new galrarix.Wpf.Windows.Library.TreeViewWithIcons(hierarchyNode.description, iconKey, hierarchyNode, _imageList);
                                treeParentNode.Items.Add(newTreeViewItem);
                                if (hierarchyNode.fieldItem.category == galrarix.Schema.Field.Category.Folder)
                                {
                                    galrarix.Wpf.Windows.Library.TreeViewWithIcons dummyWorksheetTreeViewItem = new galrarix.Wpf.Windows.Library.TreeViewWithIcons("...", "", null, null);
                                    dummyWorksheetTreeViewItem.Name = "_dummy";
                                    newTreeViewItem.Items.Add(dummyWorksheetTreeViewItem);
                                    newTreeViewItem.Expanded += new RoutedEventHandler(tvSelection_Expanded);
                                    newTreeViewItem.Collapsed += new RoutedEventHandler(tvSelection_Collapsed);
                                }
                                else
                                {
                                    if (SelectionTreeNodeIsRestrictedInFilters(hierarchyNode.codePath))
                                    {
                                        newTreeViewItem.Foreground = System.Windows.Media.Brushes.Gray;
                                    }
                                }
                                break;
                            }
                    }
                    if (newTreeViewItem != null)
                        if (hierarchyNode.nodes.Count > 0)
                            SelectionTreeDisplaySubNodes(newTreeViewItem, hierarchyNode);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Opens the attributes window for one output row. sender is the row, not a control.
        /// Anything that is not an OutputWindowItem is ignored. Afterwards the row's description is
        /// rebuilt with GetCaption and the list is refreshed.
        /// </summary>
        private void OutputOptionsWindow(object sender, bool sortingMode)
        {
            try
            {
                // A null argument happens when the menu or a double-click runs with no selected
                // row.
                if (sender == null)
                {
                    return;
                }

                // get the clicked field
                OutputWindowItem item = sender as OutputWindowItem;
                if (item == null)
                {
                    return;
                }
                // The query is synced first, so the options window sees the current order and set
                // of outputs, including the sort ranks.
                OutputDetailsGet();
                // The same OutputItem the row holds goes to the attributes window, so the row and
                // the query refer to the object it edits.
                galrarix.Query.Command.OutputItem outputItem = item.outputItem;

                // show the options

                galrarix.Windows.Query.OutputAttribtes w = new galrarix.Windows.Query.OutputAttribtes();
                // Normal shows the general attributes, and Sorting is picked when the menu asked
                // for sorting.
                galrarix.Windows.Query.OutputAttribtes.Category filterCategory = galrarix.Windows.Query.OutputAttribtes.Category.Normal;
                if (sortingMode) filterCategory = galrarix.Windows.Query.OutputAttribtes.Category.Sorting;

                // The whole query goes along with the item, so the window can see the other
                // outputs and filters, for example to compare sort ranks.
                w.Display(_userSessionID, _gateway, _localization, null, filterCategory, _queryItem, outputItem, null);
                // The description is now built with GetCaption from _queryItem, while Display used
                // GetDescription on the validated clone. A row's text can therefore change form
                // after its options are edited.
                item.description = galrarix.Query.Library.Output.GetCaption(_queryItem, outputItem);
                // Makes the list read the changed description and attributes again.
                lvOutputs.Items.Refresh();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Handles the per-row "..." button. It uses the button's Tag and not
        /// lvOutputs.SelectedItem, because clicking the button need not select its row.
        /// </summary>
        private void OutputLookup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button b = sender as Button;
                // If the sender is not a Button, b is null here and the catch logs the resulting
                // exception.
                object selectedItem = b.Tag;
                this.OutputOptionsWindow(b.Tag, false);
                // A second refresh after the one inside OutputOptionsWindow. Both run on the same
                // list.
                this.lvOutputs.Items.Refresh();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        #endregion

        #region Fields and Datasets

        // all outputs

        public bool OutputDetailsGet()
        {
            try
            {
                // The query output list is rebuilt from the on-screen order. Every edit that reads
                // _queryItem.output should call this first.
                _queryItem.output.Clear();
                // Re-adds each row's OutputItem in collection order. For example, rows A, C, B on
                // screen give the query the outputs A, C, B.
                for (int index = 0; index < _outputCollection.Count; index++)
                {
                    OutputWindowItem item = _outputCollection[index];
                    galrarix.Query.Command.OutputItem outputItem = _outputCollection[index].outputItem;
                    _queryItem.output.Add(outputItem);
                }
                // Returns false only when an exception was caught. Callers here do not check the
                // result.
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Adds a new expression output with a generated code and the default expression text,
        /// places it after the selected row, selects it, and opens its options window. The options
        /// window syncs _queryItem.output first, so the expression is part of the query when it
        /// opens.
        /// </summary>
        public bool OutputAddExpression()
        {
            try
            {
                 
                // The code is "E" followed by the current minutes and seconds. For example,
                // 14:07:32 gives E0732, so two expressions added within the same second get the
                // same code.
                string codePath = "E" + String.Format("{0:mmss}", DateTime.Now);
                // The expression data type marks this output as an expression. Duplicate checks
                // and the menu's sorting entry both skip outputs with that function.
                galrarix.Query.Command.OutputItem outputItem = new galrarix.Query.Command.OutputItem(codePath, galrarix.Schema.Field.CalDataType.Expression, "1 + 2", "",LanguageTextGet("QueryExpression") + " " + codePath);
                // The row's description is the item's caption, the localized "QueryExpression"
                // text followed by the generated code.
                OutputWindowItem newItem = new OutputWindowItem(-1, outputItem.attributes.caption, _queryItem, outputItem, _localization, _imageList);

                // position
                int atIndex = lvOutputs.SelectedIndex;
                // A new expression goes just after the selected row, or at the end when nothing is
                // selected or the last row is selected.
                if (atIndex >= 0 && atIndex < lvOutputs.Items.Count - 1)
                {
                    _outputCollection.Insert(atIndex + 1, newItem);
                }
                else
                {
                    _outputCollection.Add(newItem);
                }
                // Selecting the new row makes a following move or delete act on it. The options
                // window below is given the item directly.
                lvOutputs.SelectedItem = newItem;
                lvOutputs.Items.Refresh();

                // show window
                this.OutputOptionsWindow(newItem, false);

                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns true only for Column fields whose output restriction is not Select. A null node
        /// or a node without a field item returns false with no message. showMessage decides
        /// whether a refusal is explained in a message box.
        /// </summary>
        public bool OutputAddCheck(galrarix.Types.Field.HierarchyNode hierarchyItem, bool showMessage)
        {
            try
            {
                if (hierarchyItem == null)
                    return false;
                if (hierarchyItem.fieldItem == null)
                    return false;
                // Taken from the node already checked above.
                galrarix.Types.Field.Item item = hierarchyItem.fieldItem;
                if (item == null)
                    return false;

                // check for only field items
                if (item.category != galrarix.Schema.Field.Category.Column)
                {
                    if (showMessage)
                    {
                        MessageBox.Show(LanguageTextGet("QueryBuilderOutputRestriction"), LanguageTextGet("OutputRestrictions"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    // Folders and any other non-column category are refused with the same
                    // restriction message as Select-restricted columns.
                    return false;
                }

                // check for selectable restriction
                if (item.behaviour.output.restrict == galrarix.Schema.Field.OutputRestrictions.Select)
                {
                    if (showMessage)
                    {
                        MessageBox.Show(LanguageTextGet("QueryBuilderOutputRestriction"), LanguageTextGet("OutputRestrictions"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    // A column marked Select may be used elsewhere in the query, but it is refused
                    // as an output.
                    return false;
                }
 
                // Reached only after both checks pass.
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Adds at the automatic position, using -1. Callers are the tree menu, double-click, the
        /// Space key and "output all".
        /// </summary>
        public bool OutputAddItem(object outputNode)
        {
            try
            {
                // The inner overload has its own catch, so this one rarely sees an exception.
                return OutputAddItem(outputNode, -1);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Adds a tree node as a new output. atIndex names the row to insert after, -1 asks for
        /// automatic placement and -2 means the front. The field is first validated in a clone to
        /// fill in its type, then given a default function for the query mode, checked for
        /// restrictions, placed, selected and shown.
        /// </summary>
        public bool OutputAddItem(object outputNode, int atIndex)
        {
            try
            {
                if (outputNode == null)
                {
                    return false;
                }

                // Only tree nodes can be added. A dragged output row passed here returns false.
                TreeViewWithIcons treeNode = outputNode as TreeViewWithIcons;
                if (treeNode == null)
                {
                    return false;
                }

                // A placeholder node has a null Tag and returns false here.
                galrarix.Types.Field.HierarchyNode hierarchyNode = treeNode.Tag as galrarix.Types.Field.HierarchyNode;
                if (hierarchyNode == null)
                {
                    return false;
                }

                // Subjects are grouping nodes, so they are refused without a message.
                if (hierarchyNode.category == galrarix.Types.Field.HierarchyCategory.Subject)
                    return false;
                // Folders and other non-column fields are refused without a message here. Subjects
                // are refused too, because they carry no field.
                if (hierarchyNode.category == galrarix.Types.Field.HierarchyCategory.FieldItem && hierarchyNode.fieldItem.category != galrarix.Schema.Field.Category.Column)
                    return false;

                // prepare teh output item
                galrarix.Query.Command.OutputItem newOutputItem = new galrarix.Query.Command.OutputItem(hierarchyNode.codePath, OutputFunction.None);

                // if the field is valid then add it
                galrarix.Query.Command.Item workingQueryItem = _queryItem.Clone();
                // Appended at the end of the clone, so the last item after validation is the new
                // one. The clone reflects _queryItem.output as last synced by OutputDetailsGet,
                // not necessarily the current screen order.
                workingQueryItem.output.Add(newOutputItem);

                // perform a full validation of the sql
                _gateway.query.Validate(_userSessionID, ref workingQueryItem, ValidLevel.FullPredicateCreation, ValidDetails.OneLine);
                // The validated clone's last output is the one just added, and validation has
                // filled in its data type and other details. That copy is the one kept, while
                // _queryItem itself is left unchanged.
                newOutputItem = workingQueryItem.output.items[workingQueryItem.output.items.Count - 1]; // get the validate item as it has loaded the type etc

                // set the default function
                newOutputItem.function = galrarix.Query.Library.Output.GetFunctionDefault(newOutputItem, _queryItem.mode);

                // The restriction check runs after the validation call, so a field that is refused
                // still costs one validation round trip. Only the check with showMessage true
                // tells the user why it was refused.
                if (!OutputAddCheck(hierarchyNode, true))
                {
                    // A refused field leaves both the list and _queryItem unchanged.
                    return false;
                }

                // make sure the position is valid
                if (lvOutputs.Items.Count > 0 && atIndex == -1)
                {
                    // check for original output item
                    if (_queryItem.mode == QueryMode.Module)
                    {
                        // In Module mode the new field goes just before the field that was first
                        // when the dialog opened, so that field stays last among the inserted
                        // ones. For example, if it sits at index 3, atIndex becomes 2 and the
                        // insert lands at 3. If it sits at index 0, -2 means insert at the front.
                        if (firstOrginalOutputFieldCodePath.Length > 0)
                        {
                            // If the anchor field has been deleted since the dialog opened, no
                            // match is found, atIndex stays -1, and the function rules below
                            // decide.
                            for (int i = 0; i < _outputCollection.Count; i++)
                            {
                                if (_outputCollection[i].outputItem.codePath.Equals(firstOrginalOutputFieldCodePath))
                                {
                                    // -2 is needed because -1 already means "no position". Only -2
                                    // makes the insert go to index 0.
                                    if (i == 0)
                                        atIndex = -2;
                                    else
                                        atIndex = i - 1;    
                                    break;
                                }
                            }
                        }
                    }
                    // A plain field (None) is placed before the first aggregate-style output, so
                    // the grouped columns stay ahead of the counted ones. An aggregate field
                    // instead goes after the last aggregate-style output, because each later match
                    // overwrites atIndex.
                    if (newOutputItem.function == OutputFunction.None)
                    {
                        // Placement for a plain field. The first aggregate-style output found
                        // decides, and a match replaces any Module-mode position found above.
                        // CountTotalDistinct and CountOccurances are not in this list, so they
                        // count as plain outputs here.
                        for (int i = 0; i < _outputCollection.Count; i++)
                        {
                            switch (_outputCollection[i].outputItem.function)
                            {
                                case OutputFunction.Count:
                                case OutputFunction.CountDuplicates:
                                case OutputFunction.CountDistinct:
                                case OutputFunction.Min:
                                case OutputFunction.Max:
                                case OutputFunction.Percent:
                                    if (i == 0)
                                        atIndex = -2;
                                    else
                                        atIndex = i - 1;
                                    // Setting i past any possible count ends the loop after the
                                    // continue, so the first aggregate found fixes the position.
                                    // An aggregate at index 0 gives -2, which inserts at the
                                    // front.
                                    i = 99999;
                                    continue;
                                case OutputFunction.Expression:
                                    break;
                                default:
                                    continue;
                            }
                            // Reached only for Expression outputs. One of type Number, Money or
                            // Logical also stops the search, like an aggregate. Other expression
                            // types are passed over.
                            switch (_outputCollection[i].outputItem.dataType)
                            {
                                case galrarix.Schema.Field.CalDataType.Number:
                                case galrarix.Schema.Field.CalDataType.Money:
                                case galrarix.Schema.Field.CalDataType.Logical:
                                    break;
                                default:
                                    continue;
                            }
                            // Unlike the aggregate case there is no -2 mapping here. A numeric
                            // expression at index 0 gives -1, so the new field is appended instead
                            // of going to the front.
                            atIndex = i - 1;
                            i = 99999;
                        }
                    }
                    else
                    {
                        // Placement for a field whose default function is not None. The search
                        // stops at the first aggregate-style output.
                        for (int i = 0; i < _outputCollection.Count; i++)
                        {
                            switch (_outputCollection[i].outputItem.function)
                            {
                                case OutputFunction.Count:
                                case OutputFunction.CountDuplicates:
                                case OutputFunction.CountDistinct:
                                case OutputFunction.Min:
                                case OutputFunction.Max:
                                case OutputFunction.Percent:
                                    break;
                                default:
                                    continue;
                            }
                            // atIndex becomes the first aggregate-style output's index, and i =
                            // 99999 ends the loop, so the new field goes right after that one. For
                            // example, with [A None, B Count, C Max] a new Count field gets
                            // atIndex 1 and lands at 2, between B and C. If that output is the
                            // last row, the insert rule appends instead.
                            atIndex = i;
                            i = 99999;
                        }
                    }
                }

                // if the field is valid then add it
                OutputWindowItem newItem = new OutputWindowItem(-1, hierarchyNode.description, _queryItem, newOutputItem, _localization, _imageList);
                // atIndex means "insert after this row". Any value at or beyond the last row
                // appends, and so does -1, which is also the value for no position. Only -2 means
                // the front.
                if (atIndex >= 0 && atIndex < lvOutputs.Items.Count - 1)
                {
                    // Insert after atIndex. With five rows, atIndex 2 inserts at 3, while atIndex
                    // 4 fails the Count - 1 test and appends.
                    _outputCollection.Insert(atIndex + 1, newItem);
                }
                else if (atIndex == -2)
                {
                    // Only reached for -2, which the placement rules set when the matching output
                    // sits at index 0.
                    _outputCollection.Insert(0, newItem);
                    
                }
                else
                {
                    _outputCollection.Add(newItem);
                }
                // Selecting the new row lets the next move, delete or options action act on it.
                lvOutputs.SelectedItem = newItem;
                lvOutputs.Items.Refresh();

                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Removes one output row. Filters linked to it are turned back into hidden plain filters,
        /// the row leaves _outputCollection, and the remaining sort ranks are renumbered.
        /// _queryItem.output is not touched here; the removal reaches it on the next
        /// OutputDetailsGet.
        /// </summary>
        public bool OutputDeleteItem(object outputNode)
        {
            try
            {
                if (outputNode == null)
                {
                    return false;
                }
                // Only output rows can be deleted. A tree node dropped here returns false.
                OutputWindowItem item = outputNode as OutputWindowItem;
                if (item == null)
                {
                    return false;
                }

                // reset the filters linked to the output

                Int32 sort = item.outputItem.sort;
                // The sort rank was read before this point. The loop further down reuses the name
                // item for other rows, so the deleted row's rank must be kept separately.
                galrarix.Query.Command.OutputItem outputItem = item.outputItem;
                if (outputItem != null)
                {
                    // The filters linked to this output by filterLink are turned back into plain
                    // hidden filters. Indexes outside the filter list are skipped.
                    if (outputItem.attributes.filterLink.Length > 0)
                    {
                        ItemDetailsOutputFilter idetailOutput;
                        string message;
                        // The linked filters are looked up by caption and filterLink in
                        // _queryItem. Nothing is reset when the lookup returns false.
                        if (galrarix.Query.Library.Output.GetOutputFilters(_queryItem, outputItem.attributes.caption, outputItem.attributes.filterLink, false, out idetailOutput, out message))
                        {
                            for (int iFilter = 0; iFilter < idetailOutput.linkIndex.Length; iFilter++)
                            {
                                // Each link index refers to a position in _queryItem.filter.items.
                                int fetchIndex = idetailOutput.linkIndex[iFilter];
                                if (fetchIndex >= 0 && fetchIndex < _queryItem.filter.items.Count)
                                {
                                    // The filter stays in the query as a plain filter with
                                    // HideThis behaviour, not as a link to the deleted output.
                                    _queryItem.filter.items[fetchIndex].type = galrarix.Query.Command.FilterType.Filter;
                                    _queryItem.filter.items[fetchIndex].attributes.behaviour = galrarix.Query.Command.FilterBehaviour.HideThis;
                                }
                            }
                        }
                    }
                }

                // delete it 
                _outputCollection.Remove(item);
                // The collection change already reaches the view. The refresh also makes every row
                // read its properties again.
                lvOutputs.Items.Refresh();
                // Sort holds a signed rank, where the sign is the direction and 0 means unsorted.
                // Removing rank 2 moves ranks 3 and -4 to 2 and -3, so the ranks stay a gap-free
                // 1..n.
                if(sort != 0)
                {
                    // adjust all others so there is no gaps
                    for (int i = 0; i < _outputCollection.Count; i++)
                    {
                        item = _outputCollection[i];
                        if (item.outputItem.sort != 0)
                        {
                            // Only ranks whose absolute value is greater than the removed rank
                            // move. For example, removing -2 from ranks 1, -2, 3, -4 leaves 1, 2,
                            // -3, while rank 1 stays.
                            if (Math.Abs(sort) < Math.Abs(item.outputItem.sort))
                            {
                                // Each shifted rank moves one step toward zero and keeps its sign,
                                // so the direction stays the same.
                                if(item.outputItem.sort < 0)
                                {
                                    item.outputItem.sort = item.outputItem.sort + 1;
                                }
                                else
                                    item.outputItem.sort = item.outputItem.sort + -1;
                            }
                        }
                    }
                    // Refreshes so the attributes text shows the new ranks.
                    lvOutputs.Items.Refresh();
                }
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Closes with a false result. _queryItem is the object given to the constructor, and
        /// Display already cleared its top values and, in Module mode, reset functions on it, so
        /// Cancel does not undo those changes on that object.
        /// </summary>
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog already closes it. The Close
            // call after it covers the case where the window was not shown modally.
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Confirms the dialog. It syncs the screen order into _queryItem.output, refuses an empty
        /// output list, validates at FullPredicateCreation, and closes with a true result only when
        /// validation succeeds.
        /// </summary>
        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Must run before the checks below, which read _queryItem.output and not the
                // on-screen list.
                OutputDetailsGet();

                // A query with no outputs is refused before validation.
                if (_queryItem.output.items.Count == 0)
                {
                    MessageBox.Show(LanguageTextGet("QueryBuiderAddSomeOutputs"), LanguageTextGet("ItemSelectionIsInvalid"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                // OK closes the dialog only when the final query validates. Otherwise the dialog
                // stays open and shows the status message.
                if (!_gateway.query.Validate(_userSessionID, ref _queryItem, ValidLevel.FullPredicateCreation, ValidDetails.OneLine))
                {
                    MessageBox.Show(_queryItem.status.message, LanguageTextGet("Error"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }


                // The caller reads the validated _queryItem after this true result.
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Adds the selected node of whichever tree is visible, so double-clicks in find mode take
        /// tvFind's selection.
        /// </summary>
        private void tvSelection_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // tvFind shares this handler, so the check picks the tree that was clicked.
                if (tvFind.Visibility == System.Windows.Visibility.Visible)
                {
                    OutputAddItem(tvFind.SelectedItem);
                }
                else
                {
                    OutputAddItem(tvSelection.SelectedItem);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Starts a drag from the visible tree once the mouse has moved beyond the system drag
        /// distance with the left button held.
        /// </summary>
        private void tvSelection_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Measured in window coordinates, the same frame as _startPointSelection.
                Point point = e.GetPosition(null);
                Vector diff = _startPointSelection - point;

                TreeView theTreeView = tvSelection;
                // In find mode, drag, hit test and selection all use tvFind.
                if (tvFind.Visibility == System.Windows.Visibility.Visible)
                    theTreeView = tvFind; 

                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                        Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {
                        // A drag starts only when the press was on a node's text, so dragging on
                        // the scroll bar or on empty space starts nothing.
                        if (theTreeView.InputHitTest(e.GetPosition(theTreeView)) is TextBlock)
                        {
                            // The node selected when the drag begins is what a drop on the list
                            // adds.
                            _dragItem = theTreeView.SelectedItem;
                            // Processes the pending window messages before the blocking drag
                            // begins.
                            System.Windows.Forms.Application.DoEvents();
                            DataObject data = new DataObject("myFormat", "HI");
                            // DoDragDrop blocks until the drop is done. The payload is a fixed
                            // placeholder, because the real item travels in _dragItem.
                            System.Windows.DragDrop.DoDragDrop(theTreeView, data, DragDropEffects.Move);
                            // Runs after DoDragDrop returns, when the drop handlers have already
                            // finished. It puts the tree's current selection back into _dragItem,
                            // even after lvOutputs_Drop set it to null.
                            _dragItem = theTreeView.SelectedItem;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Shows no drop effect once the drag leaves the tree.
        /// </summary>
        private void tvSelection_DragLeave(object sender, DragEventArgs e)
        {
            try
            {
                // DragDropEffects.None gives the no-drop cursor feedback.
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void tvSelection_DragEnter(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Dropping on the tree only matters for output rows, which are removed. A tree node
        /// dropped back on the tree does nothing.
        /// </summary>
        private void tvSelection_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // _dragItem is null when no drag from this window is active.
                if (_dragItem == null)
                    return;

                e.Effects = DragDropEffects.None;
                e.Handled = true;

                // Dropping an output back onto the tree removes it from the outputs.
                if (_dragItem is OutputWindowItem)
                {
                    object a = _dragItem;
                    OutputDeleteItem(_dragItem);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Records where the press began. The drag test in tvSelection_MouseMove measures from this
        /// point.
        /// </summary>
        private void tvSelection_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _startPointSelection = e.GetPosition(null);
        }

        /// <summary>
        /// Handles drops on the output list. The target row is found from the text under the
        /// cursor. A tree node becomes a new output after that row, and an output row is moved to
        /// it.
        /// </summary>
        private void lvOutputs_Drop(object sender, DragEventArgs e)
        {
            try
            {
                Point point = e.GetPosition(lvOutputs);

                e.Effects = DragDropEffects.None;
                e.Handled = true;

                System.Windows.Media.VisualTreeHelper.GetContentBounds(lvOutputs);
                Point to = e.GetPosition(lvOutputs);
                // Hit-tests the drop point to find the element under the cursor inside a row.
                System.Windows.IInputElement input = lvOutputs.InputHitTest(point);

                string text = "";

                // The hit text can also come from the attributes TextBlock. That text seldom
                // equals any description, so such a drop usually counts as no row, with atIndex
                // -1.
                if (input is TextBlock)
                {
                    text = (input as TextBlock).Text;
                }
                else if (input is System.Windows.Documents.Run)
                {
                    text = (input as System.Windows.Documents.Run).Text;
                }

                // Stays -1 when the drop is on empty space or on text that matches no description.
                int atIndex = -1;
                // The target row is found by matching the hit-tested text to a description. If two
                // outputs share a caption, the first of them is the one used.
                for (int i = 0; i < lvOutputs.Items.Count; i++)
                {
                    if (lvOutputs.Items[i] is OutputWindowItem)
                    {
                        if ((lvOutputs.Items[i] as OutputWindowItem).description.Equals(text))
                        {
                            atIndex = i;
                            break;
                        }

                    }
                }


                // _dragItem tells the two drag sources apart. A tree node adds a new output at the
                // target row, and an output item is reordered.
                if (_dragItem is TreeViewItem)
                {
                    // For a new field atIndex means "insert after". Dropping on row 2 puts the
                    // field at 3, and -1 leaves placement to OutputAddItem's rules.
                    TreeViewItem tvi = _dragItem as TreeViewItem;
                    OutputAddItem(tvi, atIndex);
                    // Cleared so a stray later drop does not add the same node again. The drag
                    // source's handler sets it again after DoDragDrop returns.
                    _dragItem = null;
                }
                else if (_dragItem is OutputWindowItem)
                {
                    OutputWindowItem outputItem = _dragItem as OutputWindowItem;
                    // IndexOf looks for the same instance in the view and returns -1 when it is
                    // not there.
                    int fromIndex = lvOutputs.Items.IndexOf(outputItem);
                    if (fromIndex == -1)
                    {
                        // Falls back to matching by description when the item reference is no
                        // longer in the list.
                        int index = 0;
                        foreach (var item in lvOutputs.Items)
                        {
                            // Matches by description. If two rows share one, the first row is
                            // moved.
                            if ((item as OutputWindowItem).description.Equals(outputItem.description))
                            {
                                fromIndex = index;
                                break;
                            }
                            index += 1;
                        }
                    }
                    // For a reorder atIndex is the target index for Move, unlike the "insert
                    // after" meaning for new fields. Moving row 4 onto row 1 places it at 1 and
                    // shifts rows 1 to 3 down by one.
                    if (atIndex == -1)
                        atIndex = lvOutputs.Items.Count - 1;
                    // With no row under the cursor the item moves to the end. If description
                    // lookup also fails, fromIndex stays -1 and Move throws, which the catch below
                    // logs.
                    _outputCollection.Move(fromIndex, atIndex);
                    lvOutputs.SelectedItem = outputItem;
                    lvOutputs.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Shows no drop effect once the drag leaves the list.
        /// </summary>
        private void lvOutputs_DragLeave(object sender, DragEventArgs e)
        {
            try
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void lvOutputs_DragEnter(object sender, DragEventArgs e)
        {
        }

        private void lvOutputs_DragOver(object sender, DragEventArgs e)
        {
        }



        /// <summary>
        /// Start of a possible row drag, kept separately from the tree's start point.
        /// </summary>
        private void lvOutputs_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _startPointOutputs = e.GetPosition(null);
        }

        /// <summary>
        /// Starts a row drag once the mouse has moved past the system drag distance with the left
        /// button held and the press was on row text.
        /// </summary>
        private void lvOutputs_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                Point point = e.GetPosition(null);
                Vector diff = _startPointOutputs - point;

                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                        Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {
                        Point point2 = e.GetPosition(lvOutputs);
                        // A row drag must also start on text, and the text here is the description
                        // or attributes TextBlock of the row template.
                        if (!(lvOutputs.InputHitTest(point2) is TextBlock)) 
                            return;
                        // The row selected at the start of the drag is what lvOutputs_Drop
                        // reorders and tvSelection_Drop removes.
                        _dragItem = lvOutputs.SelectedItem;
                        System.Windows.Forms.Application.DoEvents();
                        DataObject data = new DataObject("myFormat", "HI");
                        System.Windows.DragDrop.DoDragDrop(lvOutputs, data, DragDropEffects.Move);
                        // Runs once the drop has finished, so _dragItem then holds whatever row is
                        // selected after the move or delete.
                        _dragItem = lvOutputs.SelectedItem;
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Opens the options for the selected row. With nothing selected, OutputOptionsWindow gets
        /// null and returns.
        /// </summary>
        private void lvOutputs_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.OutputOptionsWindow(lvOutputs.SelectedItem, false);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// The Delete key removes the selected row just like the menu entry, linked filters and
        /// rank renumbering included.
        /// </summary>
        private void lvOutputs_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Delete)
                {
                    OutputDeleteItem(lvOutputs.SelectedItem);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Space adds the selected node of the visible tree at the automatic position.
        /// </summary>
        private void tvSelection_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Other keys are left to the tree's default handling.
                if (e.Key == Key.Space)
                {
                    if (tvFind.Visibility == System.Windows.Visibility.Visible)
                    {
                        if (tvFind.SelectedItem == null) return;
                            OutputAddItem(tvFind.SelectedItem);
                    }
                    else
                    {
                        if (tvSelection.SelectedItem == null) return;
                            OutputAddItem(tvSelection.SelectedItem);
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void tvSelection_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                TreeViewWithIcons node = e.NewValue as TreeViewWithIcons;
                if (node == null)
                    return;
                galrarix.Types.Field.HierarchyNode hNode = node.Tag as galrarix.Types.Field.HierarchyNode;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Loads a folder's children the first time it opens. It is also used for nodes in the find
        /// tree, and txFind_TextChanged calls it directly on root nodes that are not loaded yet.
        /// </summary>
        private void tvSelection_Expanded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sender is the node the handler was attached to. Anything else is ignored.
                TreeViewWithIcons node = sender as TreeViewWithIcons;
                if (node == null)
                    return;
                node.iconKey = "FolderOpen";
                // Folders are filled in lazily. A lone "_dummy" child means the real children have
                // not been fetched yet, so the first expand loads them and later expands reuse
                // them.
                if (node.Items.Count == 1 && (node.Items[0] as TreeViewWithIcons).Name.Equals("_dummy"))
                    SelectionTreeDisplayTableChildNodes(node);
                galrarix.Types.Field.HierarchyNode hNode = node.Tag as galrarix.Types.Field.HierarchyNode;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Turns the folder icon back to closed. The loaded children stay in place, so opening it
        /// again does not call the gateway.
        /// </summary>
        private void tvSelection_Collapsed(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewWithIcons node = sender as TreeViewWithIcons;
                if (node == null)
                    return;
                node.iconKey = "FolderClosed";
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Opens the filter dialog on a clone of the query, so an edit that is cancelled leaves
        /// _queryItem as it was.
        /// </summary>
        private void btFilter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The filter dialog gets this clone, not _queryItem itself.
                galrarix.Query.Command.Item queryItem = _queryItem.Clone();
                // The clone is passed by ref into the constructor, and the local variable holds
                // whatever the constructor leaves in it.
                FilterWindow f = new FilterWindow(_gateway, _userSessionID, ref queryItem);
                f.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                // ShowDialog returns a nullable bool. Comparing with true treats both false and
                // null as cancel.
                if (f.ShowDialog() == true)
                {
                    // Only the filter part is taken from the edited clone, and only when the
                    // filter dialog is confirmed. Cancel leaves _queryItem as it was.
                    _queryItem.filter = queryItem.filter;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        #endregion

        #region Find

        /// <summary>
        /// Leaves find mode. It shows the full tree again, puts back its background, and clears the
        /// search text.
        /// </summary>
        private void btFindClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                tvFind.Visibility = System.Windows.Visibility.Hidden;
                tvSelection.Visibility = System.Windows.Visibility.Visible;
                tvFind.Background = tvSelection.Background;
                // Clearing the text raises TextChanged, which takes the short-text path and hides
                // tvFind again.
                txFind.Text = "";
            }
            catch { }
        }

        /// <summary>
        /// Filters the tree by the search text, compared in lower case. Each root node whose text
        /// contains it is copied into tvFind, along with each matching direct child, and root
        /// folders are loaded first so their children can be compared. Any exception is caught and
        /// ignored, so the find tree may then be partly built.
        /// </summary>
        private void txFind_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {

                // get search text
                string searchText = txFind.Text.ToLower();
                // The search runs only when there are at least two characters that are not spaces.
                // Anything shorter goes back to the full tree.
                if (searchText.Trim().Length <= 1)
                {
                    // The full tree comes back whenever the text is cleared or cut down to one
                    // character.
                    tvFind.Visibility = System.Windows.Visibility.Hidden;
                    tvSelection.Visibility = System.Windows.Visibility.Visible;
                    tvFind.Background = tvSelection.Background;
                    return;
                }

                // tvFind sits over tvSelection and takes its size.
                tvFind.Width = tvSelection.Width;
                tvFind.Height = tvSelection.Height;
                tvFind.Visibility = System.Windows.Visibility.Visible;
                // The gradient background sets find mode apart from the normal tree.
                tvFind.Background = new System.Windows.Media.LinearGradientBrush(System.Windows.Media.Colors.White, System.Windows.Media.Colors.AliceBlue, 0);
                tvFind.AllowDrop = true;
                tvSelection.Visibility = System.Windows.Visibility.Hidden;


                // display the list tree
                tvFind.Items.Clear();
                // The find tree is rebuilt from nothing on every keystroke that passes the length
                // check.
                tvFind.ItemsSource = null;
                TreeViewWithIcons newTreeViewItem = null;
                TreeViewWithIcons newSubTreeViewItem = null;

                // Example: "nam" matches the roots "Name" and "Customer name", because both sides
                // are in lower case.
                foreach (TreeViewWithIcons rootNode in tvSelection.Items)
                {
                    string iconKey = rootNode.iconKey;
                    // The copy shares the Tag of the original node, so adding from the find tree
                    // uses the same hierarchy node.
                    newTreeViewItem = new TreeViewWithIcons(rootNode.textBlock.Text, iconKey, rootNode.Tag, _imageList);
                    // Folder roots are the ones whose key starts with "Folder", either
                    // FolderClosed or FolderOpen.
                    if (iconKey.StartsWith("Folder"))
                    {
                        // Root folders that are not loaded yet are loaded first, so their children
                        // can be searched. Only one level below each root is searched.
                        if (iconKey == "FolderClosed")
                            tvSelection_Expanded(rootNode, new RoutedEventArgs());
                        // Only the local key is reset, for the folder test below. The copied node
                        // already got the original key.
                        iconKey = "FolderClosed";
                    }

                    bool includedParent = false;
                    // A matching root is added at once. If the root does not match, it is only
                    // added when a child matches.
                    if (rootNode.textBlock.Text.ToLower().Contains(searchText))
                    {
                        includedParent = true;
                        tvFind.Items.Add(newTreeViewItem);
                    }
                    // Only folder roots are searched for matching children. Plain field roots are
                    // checked by their own text only.
                    if (iconKey.StartsWith("Folder"))
                    {
                        bool includedChildren = false;
                        // After the load above, the root's items are the real children. A root
                        // whose load failed still holds only its placeholder.
                        foreach (TreeViewWithIcons subNode in rootNode.Items)
                        {
                            if (subNode.textBlock.Text.ToLower().Contains(searchText))
                            {
                                if (!includedParent)
                                {
                                    tvFind.Items.Add(newTreeViewItem);
                                    includedParent = true;
                                }
                                includedChildren = true;

                                string subIconKey = subNode.iconKey;
                                if (subIconKey.StartsWith("Folder"))
                                {
                                    subIconKey = "FolderClosed";
                                }
                                // The copy shares the child's Tag, so adding it from the find tree
                                // builds the same output as adding from the main tree.
                                newSubTreeViewItem = new TreeViewWithIcons(subNode.textBlock.Text, subIconKey, subNode.Tag, _imageList);
                                if (subIconKey.StartsWith("Folder"))
                                {
                                    // A copied subfolder gets its own placeholder and handlers, so
                                    // expanding it in the find tree loads children into the copy
                                    // and leaves the original alone.
                                    TreeViewWithIcons tempWorksheetTreeViewItem = new TreeViewWithIcons("...", "", null, null);
                                    tempWorksheetTreeViewItem.Name = "_dummy";
                                    newSubTreeViewItem.Items.Add(tempWorksheetTreeViewItem);
                                    newSubTreeViewItem.Expanded += new RoutedEventHandler(tvSelection_Expanded);
                                    newSubTreeViewItem.Collapsed += new RoutedEventHandler(tvSelection_Collapsed);
                                }
                                newTreeViewItem.Items.Add(newSubTreeViewItem);
                            }
                        }
                        // Applies only to folder roots that ended up in the find tree.
                        if (includedParent)
                        {
                            if (!includedChildren)
                            {
                                // A root that matched without any matching children gets a
                                // placeholder, so it can still be expanded to load the rest.
                                TreeViewWithIcons tempWorksheetTreeViewItem = new TreeViewWithIcons("...", "", null, null);
                                tempWorksheetTreeViewItem.Name = "_dummy";
                                newTreeViewItem.Items.Add(tempWorksheetTreeViewItem);
                                newTreeViewItem.Expanded += new RoutedEventHandler(tvSelection_Expanded);
                                newTreeViewItem.Collapsed += new RoutedEventHandler(tvSelection_Collapsed);
                            }
                            else
                            {
                                // Roots with matching children open at once to show the matches.
                                newTreeViewItem.IsExpanded = true;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        #endregion

        #region General
        /// <summary>
        /// Opens the help page for the data category.
        /// </summary>
        private void btHelp_Click(object sender, RoutedEventArgs e)
        {
            // The topic key is passed to the help library unchanged.
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Data, "ExplorerDrilldown");
        }
        #endregion
    }

}
