/*
 * Serializable user list with index access, add and remove, lookups by ID or by code with optional
 * output of the match, and generation of an unused code.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Types.User;

[XmlType(Namespace = "Types.User", TypeName = "UserList")]
[Serializable()]
public class List
{
    /// <summary>
    /// Items are written as repeated UserList elements with no wrapper.
    /// </summary>
    [XmlElement("UserList")] public List<Item> items = new();

    public List()
    {
    }

    [XmlIgnore()]
    public Item this[int index]
    {
        get => items[index];
        set => items[index] = value;
    }

    public void Add(Item xitem)
    {
        items.Add(xitem);
    }

    public void Remove(Item xitem)
    {
        items.Remove(xitem);
    }

    public bool FindID(Guid id)
    {
        for (var c = 0; c < items.Count; c++)
        {
            if (items[c].ID.Equals(id))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Linear scan that returns the first item with an equal ID; xitem stays null when none
    /// matches.
    /// </summary>
    public bool FindID(Guid id, out Item xitem)
    {
        xitem = null;

        for (var c = 0; c < items.Count; c++)
        {
            if (items[c].ID.Equals(id))
            {
                xitem = items[c];
                return true;
            }
        }

        return false;
    }

    public bool FindCode(string code)
    {
        for (var c = 0; c < items.Count; c++)
        {
            if (items[c].code.Equals(code, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Code matching ignores case under the current culture and returns the first match.
    /// </summary>
    public bool FindCode(string code, out Item xitem)
    {
        xitem = null;

        for (var c = 0; c < items.Count; c++)
        {
            if (items[c].code.Equals(code, StringComparison.CurrentCultureIgnoreCase))
            {
                xitem = items[c];
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tries U0001 through U8999 in order and returns the first code not taken, comparing ordinally
    /// and ignoring case; with U0001 and u0002 present it returns U0003. If all 8999 are taken it
    /// falls back to a new GUID string. Each candidate rescans the whole list.
    /// </summary>
    public string CreateUniqueCode()
    {
        var xreturn = "";

        for (var i = 1; i < 9000; i++)
        {
            xreturn = "U" + $"{i:0000}";
            var isFound = false;
            for (var c = 0; c < items.Count; c++)
            {
                if (items[c].code.Equals(xreturn, StringComparison.OrdinalIgnoreCase))
                {
                    isFound = true;
                    break;
                }
            }

            if (!isFound)
            {
                return xreturn;
            }
        }

        xreturn = Guid.NewGuid().ToString();
        return xreturn;
    }
}
