/*
 * Holds one report tab's display options and applies them to an Xceed DataGridControl. Set builds
 * a new view object matching the view field and gives it the theme chosen by the theme field. When
 * groupings are hidden, it replaces the default headers with a single column manager row whose
 * filter switch is read once from the enclosing MainPage. It then sets top-to-bottom paging and
 * the collection view's filter mode, while column widths live in the nested column list, which has
 * its own save and apply methods.
 */
namespace galrarix.Wpf.Windows.QueryReport;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Serialization;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.Views;

[Serializable]
[XmlType(Namespace = "QueryReport.Details", TypeName = "Settings")]
public class ReportDetailsSettings
{
    public enum ExtractMode
    {
        Manual,
        Auto
    }

    public enum TabDock
    {
        Top,
        Left,
        Right,
        Bottom
    }

    public enum Theme
    {
        Default,
        Classic,
        Luna,
        Luna_Metallic,
        Luna_Homestead,
        Zune,
        Auro,
        Royal
    }

    public enum View
    {
        Table,
        Card,
        Card_Compact,
        Card_3D
    }

    /// <summary>
    /// Written as a child element rather than an attribute, unlike the three fields below.
    /// </summary>
    public ExtractMode extractMode = ExtractMode.Manual;

    [XmlAttribute] public View view = View.Table;

    [XmlAttribute] public Theme theme = Theme.Default;

    [XmlAttribute] public TabDock tabDock = TabDock.Top;

    /// <summary>
    /// Left out of the XML, so a deserialized or cloned settings object has no parent until the
    /// owning item's Sync sets it.
    /// </summary>
    [XmlIgnore] public ReportDetailsItem? parent;

    public string splitOnFilterName = "";

    public bool showGroupings = true;

    public bool alternatingRows = true;

    public bool allowColumnFiltering = true;

    public ReportDetailsSettingsColumnList columns = new();

    public ReportDetailsSettings() { }

    public ReportDetailsSettings(ReportDetailsItem parent)
    {
        this.parent = parent;
    }

    /// <summary>
    /// Replaces dgx.View on every call, so view-level state set on the old view, such as its fixed
    /// column count, is not carried over and has to be applied again afterwards, as the column
    /// list's SetSettings does.
    /// </summary>
    public void Set(DataGridControl dgx)
    {
        switch (this.view)
        {
            case View.Table:
            {
                TableView v = new();
                // Hides the row selector strip at the left of each row; only the table view sets
                // this.
                v.ShowRowSelectorPane = false;

                // Theme.Default and any unlisted value leave Theme null, so the view sets no theme
                // of its own; Auro maps to AeroNormalColorTheme.
                switch (this.theme)
                {
                    case Theme.Default: v.Theme = null; break;
                    case Theme.Classic: v.Theme = new ClassicSystemColorTheme(); break;
                    case Theme.Luna: v.Theme = new LunaNormalColorTheme(); break;
                    case Theme.Luna_Metallic: v.Theme = new LunaMetallicTheme(); break;
                    case Theme.Luna_Homestead: v.Theme = new LunaHomesteadTheme(); break;
                    case Theme.Zune: v.Theme = new ZuneNormalColorTheme(); break;
                    case Theme.Auro: v.Theme = new AeroNormalColorTheme(); break;
                    case Theme.Royal: v.Theme = new RoyaleNormalColorTheme(); break;
                    default: v.Theme = null; break;
                }

                v.IsAlternatingRowStyleEnabled = this.alternatingRows;
                if (this.showGroupings)
                {
                    v.UseDefaultHeadersFooters = true;
                }
                else
                {
                    // Without groupings the defaults are dropped and the fixed headers are rebuilt
                    // to hold only a column manager row, so column titles and their filter
                    // drop-downs stay while the group-by area goes.
                    v.UseDefaultHeadersFooters = false;
                    DataTemplate template = new();
                    template.VisualTree = new FrameworkElementFactory(typeof(ColumnManagerRow));
                    Binding b = new("AllowAutoFilter");
                    b.Mode = BindingMode.OneTime;
                    // Walks up the visual tree to the nearest MainPage and reads its
                    // AllowAutoFilter once; with no MainPage ancestor the binding finds no source
                    // and the property keeps its default.
                    b.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(MainPage), 1);
                    template.VisualTree.SetBinding(ColumnManagerRow.AllowAutoFilterProperty, b);
                    // Sealing locks the template against further changes before it is handed to
                    // the view.
                    template.Seal();
                    v.FixedHeaders.Clear();
                    v.FixedHeaders.Add(template);
                }

                dgx.View = v;
                break;
            }

            case View.Card:
            {
                CardView v = new();
                switch (this.theme)
                {
                    case Theme.Default: v.Theme = null; break;
                    case Theme.Classic: v.Theme = new ClassicSystemColorTheme(); break;
                    case Theme.Luna: v.Theme = new LunaNormalColorTheme(); break;
                    case Theme.Luna_Metallic: v.Theme = new LunaMetallicTheme(); break;
                    case Theme.Luna_Homestead: v.Theme = new LunaHomesteadTheme(); break;
                    case Theme.Zune: v.Theme = new ZuneNormalColorTheme(); break;
                    case Theme.Auro: v.Theme = new AeroNormalColorTheme(); break;
                    case Theme.Royal: v.Theme = new RoyaleNormalColorTheme(); break;
                    default: v.Theme = null; break;
                }

                // Lets users resize cards by dragging; the card views set this where the table
                // view sets the row selector.
                v.AllowCardResize = true;
                if (this.showGroupings)
                {
                    v.UseDefaultHeadersFooters = true;
                }
                else
                {
                    v.UseDefaultHeadersFooters = false;
                    DataTemplate template = new();
                    template.VisualTree = new FrameworkElementFactory(typeof(ColumnManagerRow));
                    Binding b = new("AllowAutoFilter");
                    b.Mode = BindingMode.OneTime;
                    b.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(MainPage), 1);
                    template.VisualTree.SetBinding(ColumnManagerRow.AllowAutoFilterProperty, b);
                    template.Seal();
                    v.FixedHeaders.Clear();
                    v.FixedHeaders.Add(template);
                }

                dgx.View = v;
                break;
            }

            case View.Card_Compact:
            {
                CompactCardView v = new();
                switch (this.theme)
                {
                    case Theme.Default: v.Theme = null; break;
                    case Theme.Classic: v.Theme = new ClassicSystemColorTheme(); break;
                    case Theme.Luna: v.Theme = new LunaNormalColorTheme(); break;
                    case Theme.Luna_Metallic: v.Theme = new LunaMetallicTheme(); break;
                    case Theme.Luna_Homestead: v.Theme = new LunaHomesteadTheme(); break;
                    case Theme.Zune: v.Theme = new ZuneNormalColorTheme(); break;
                    case Theme.Auro: v.Theme = new AeroNormalColorTheme(); break;
                    case Theme.Royal: v.Theme = new RoyaleNormalColorTheme(); break;
                    default: v.Theme = null; break;
                }

                v.AllowCardResize = true;
                if (this.showGroupings)
                {
                    v.UseDefaultHeadersFooters = true;
                }
                else
                {
                    v.UseDefaultHeadersFooters = false;
                    DataTemplate template = new();
                    template.VisualTree = new FrameworkElementFactory(typeof(ColumnManagerRow));
                    Binding b = new("AllowAutoFilter");
                    b.Mode = BindingMode.OneTime;
                    b.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(MainPage), 1);
                    template.VisualTree.SetBinding(ColumnManagerRow.AllowAutoFilterProperty, b);
                    template.Seal();
                    v.FixedHeaders.Clear();
                    v.FixedHeaders.Add(template);
                }

                dgx.View = v;
                break;
            }

            case View.Card_3D:
            {
                // The 3D card flow view gets no theme or card-resize setting; only its headers are
                // configured.
                CardflowView3D v = new();
                if (this.showGroupings)
                {
                    v.UseDefaultHeadersFooters = true;
                }
                else
                {
                    v.UseDefaultHeadersFooters = false;
                    DataTemplate template = new();
                    template.VisualTree = new FrameworkElementFactory(typeof(ColumnManagerRow));
                    Binding b = new("AllowAutoFilter");
                    b.Mode = BindingMode.OneTime;
                    b.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(MainPage), 1);
                    template.VisualTree.SetBinding(ColumnManagerRow.AllowAutoFilterProperty, b);
                    template.Seal();
                    v.FixedHeaders.Clear();
                    v.FixedHeaders.Add(template);
                }

                dgx.View = v;
                break;
            }

            // Reached only by a value outside the enum, such as a cast integer; it gets a plain
            // table view with no theme, header or row settings.
            default:
                dgx.View = new TableView();
                break;
        }

        // Applied after the view switch, so every view choice, including the default, ends with
        // the same paging behaviour.
        dgx.PagingBehavior = PagingBehavior.TopToBottom;
        // Filter mode lives on the collection view, so it is set only when the grid is bound to a
        // DataGridCollectionView; any other source leaves filtering as it was.
        if (dgx.ItemsSource is DataGridCollectionView dgv)
        {
            if (this.allowColumnFiltering)
            {
                // And mode shows only rows that pass every column's filter at once.
                dgv.AutoFilterMode = AutoFilterMode.And;
            }
            else
            {
                dgv.AutoFilterMode = AutoFilterMode.None;
            }
        }
    }

    /// <summary>
    /// Round-trips through XML, so the copy has no parent and its column list is a separate copy.
    /// </summary>
    public ReportDetailsSettings Clone() =>
        (ReportDetailsSettings)galrarix.Library.Serialize.XmlStringRead(galrarix.Library.Serialize.XmlStringWrite(this),
            this.GetType());
}
