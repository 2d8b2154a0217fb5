/*
 * Marks a service as local or remote; Local is zero and therefore the default.
 */
using System;

namespace galrarix.Types.Service;

[Serializable]
public enum Category
{
    Local,
    Remote
}
