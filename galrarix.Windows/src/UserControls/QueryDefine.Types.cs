/*
 * Holds the small data types that the QueryDefine user control works with: an output category
 * enum, field selections that can be tied to a tree node, an event wrapper that passes a location
 * reference and an expression to subscribers, code/description drop-down lists for filters and
 * outputs, and a bundle of mode settings. QueryDefineAdditionalModes owns one filter and one
 * output drop-down list and copies itself through an XML write-then-read round trip. Its resolver
 * delegate is marked XmlIgnore, so Clone copies it across by hand after the round trip.
 */
using galrarix.Types;
using galrarix.Library;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.UserControls;

public partial class QueryDefine : UserControl
  {

    public enum OutputCategory
    {
      Normal,
      Expression,
      DrillLink,
      SubQuery
    }

}

/// <summary>
/// Neither constructor sets CodePathDisplay, so it stays null until assigned. The two-argument
/// constructor also leaves treeNode null.
/// </summary>
public class SelectionItem
  {
    public System.Windows.Forms.TreeNode? treeNode;
    public galrarix.Types.Field.Item field;
    public string CodePath;
    public string CodePathDisplay;

    public SelectionItem(galrarix.Types.Field.Item field, string codePath)
    {
      this.field = field;
      this.CodePath = codePath;
    }

    public SelectionItem(galrarix.Types.Field.Item field, string codePath, TreeNode treeNode)
    {
      this.field = field;
      this.CodePath = codePath;
      this.treeNode = treeNode;
    }
  }
  

public class QueryDefineReferenceObjectsPushEventArgs : EventArgs
{
  private string _locationReference = "";
  private string _evalExpression = "";
  public string locationReference { get { return _locationReference; } set { _locationReference = value; } }
  public string evalExpression { get { return _evalExpression; } set { _evalExpression = value; } }
  public QueryDefineReferenceObjectsPushEventArgs(string locationReference, string evalExpression)
  {
    _locationReference = locationReference;
    _evalExpression = evalExpression;
  }
}

public class PushDetails
{
    /// <summary>
    /// A new PushDetails starts with mode None because None is the enum's zero value.
    /// </summary>
    public enum Mode
    {
      None,
      Filter,
      Output
    }
    public Mode mode;
    public int rowIndex;
    public int colIndex;
}

public class QueryDefineReferenceObjectsPushEvent
  {
    // Declare the event
    public event EventHandler<QueryDefineReferenceObjectsPushEventArgs> YourEvent;

    // Create a method to raise the event
    public void CallEvent(string locationReference, string evalExpression)
    {
      // Copying the event into a local first means a handler that unsubscribes between the null
      // check and the call cannot cause a null reference.
      EventHandler<QueryDefineReferenceObjectsPushEventArgs> handler = YourEvent;
      if (handler != null)
      {
        // Create an instance of your EventArgs subclass, set its properties, and raise the event
        handler(this, new QueryDefineReferenceObjectsPushEventArgs(locationReference, evalExpression));
      }
    }
  }

[Serializable]
public class QueryDefineFilterDropDownItem
{
  public string code = "";
  public string description = "";

  public QueryDefineFilterDropDownItem()
  {

  }

  public QueryDefineFilterDropDownItem(string code, string description)
  {
    this.code = code;
    this.description = description;
  }
}

[Serializable]
public class QueryDefineFilterDropDownList
{
  /// <summary>
  /// The list is created when the object is built, so items is never null after construction, even
  /// for an instance built by the parameterless constructor.
  /// </summary>
  public List<QueryDefineFilterDropDownItem> items = new List<QueryDefineFilterDropDownItem>();

  /// <summary>
  /// Description keeps its "" initializer, so adding code "A" gives the item code "A" and
  /// description "".
  /// </summary>
  public void Add(string code)
  {
    var item = new QueryDefineFilterDropDownItem();
    item.code = code;
    this.items.Add(item);
  }

  public void Add(string code, string description)
  {
    var item = new QueryDefineFilterDropDownItem();
    item.code = code;
    item.description = description;
    this.items.Add(item);
  }

  public void Add(QueryDefineFilterDropDownItem xitem)
  {
    this.items.Add(xitem);
  }

  public void Remove(QueryDefineFilterDropDownItem xitem)
  {
    // List.Remove drops only the first matching entry and does nothing if there is no match. Since
    // the item type does not override Equals, a match means the same instance.
    this.items.Remove(xitem);
  }
}

[Serializable]
public class QueryDefineOutputDropDownItem
{
  public string code = "";
  public string description = "";

  public QueryDefineOutputDropDownItem()
  {

  }

  public QueryDefineOutputDropDownItem(string code, string description)
  {
    this.code = code;
    this.description = description;
  }
}

[Serializable]
public class QueryDefineOutputDropDownList
{
  public List<QueryDefineOutputDropDownItem> items = new List<QueryDefineOutputDropDownItem>();

  public void Add(string code)
  {
    var item = new QueryDefineOutputDropDownItem();
    item.code = code;
    this.items.Add(item);
  }

  public void Add(string code, string description)
  {
    var item = new QueryDefineOutputDropDownItem();
    item.code = code;
    item.description = description;
    this.items.Add(item);
  }

  /// <summary>
  /// The caller's instance is stored as given, so later changes to it show up in the list.
  /// </summary>
  public void Add(QueryDefineOutputDropDownItem xitem)
  {
    this.items.Add(xitem);
  }

  public void Remove(QueryDefineOutputDropDownItem xitem)
  {
    this.items.Remove(xitem);
  }

}

[Serializable]
public class QueryDefineAdditionalModes
{

/// <summary>
/// XmlIgnore keeps the delegate out of the XML that Clone writes, so a round-tripped copy would
/// otherwise come back with it null.
/// </summary>
[System.Xml.Serialization.XmlIgnore]
public Types.Query.Resolver.Delegate resolverDelegate;

  public galrarix.Query.QueryMode defaultQueryMode;
  public galrarix.Query.Command.Item parentQueryItem;
  public bool subQueryOutput;
  public bool drillThroughMode;
  public bool unionQuery;
  public bool subQueryFilter;
  public bool publishQueryMode;
  public bool showOnlyCloseButton;
  public bool securityRolesSuppress;
  public bool isCascadeQuery;
  public QueryDefineFilterDropDownList filterDropDown = new QueryDefineFilterDropDownList();
  public QueryDefineOutputDropDownList outputDropDown = new QueryDefineOutputDropDownList();
  public string title = "";
  public string _restrictToServiceCode = "";
  public string _defaultServiceCode = "";
  public bool annotaionsAllow = true;
  public string annotaionsUniqueCode = "";

  public bool isLocalQueryDatasetMode;
  public string localQueryDatasetList = "";

  public string forceQueryHints = "";


  public QueryDefineAdditionalModes() { }
  
  public QueryDefineAdditionalModes(Types.Query.Resolver.Delegate resolverDelegate)
  {
    this.resolverDelegate = resolverDelegate;
  }
  /// <summary>
  /// True only when a delegate was supplied, either through the constructor or by direct
  /// assignment.
  /// </summary>
  public bool resolverPresent
  {
    get
    {
      if (resolverDelegate is not null)
        return true;
      return false;
    }
  }

  public QueryDefineAdditionalModes Clone()
  {
    // The round trip builds new objects for every serialized field, including both drop-down
    // lists, so editing the copy's lists leaves this instance's lists unchanged. The copy then has
    // showOnlyCloseButton forced to false and shares the same resolver delegate reference as this
    // instance.
    QueryDefineAdditionalModes o = (QueryDefineAdditionalModes)Serialize.XmlStringRead(Serialize.XmlStringWrite(this), this.GetType());
    o.showOnlyCloseButton = false;
    o.resolverDelegate = this.resolverDelegate;
    return o;
  }
}
