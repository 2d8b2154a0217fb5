/*
 * Serializable choice of where a lookup list item's description goes.
 */
using System;

namespace galrarix.XLAddin.Types
{
    [Serializable]
    public enum LookupItemDescriptionLocation
    {
        None,
        Right,
        Below
    }
}
