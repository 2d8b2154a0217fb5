/*
 * Wraps a list of SecurityAzureAdGroupItemJs under "value", starting out empty.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace galrarix.Library
{
    public class SecurityAzureAdGroupListJs
    {
        public List<SecurityAzureAdGroupItemJs> value = new List<SecurityAzureAdGroupItemJs>();
    }
}
