/*
 * Returns its argument unchanged; MarshalByRefObject lets callers reach it across application
 * domains.
 */
using System;

namespace galrarix.Gateway
{
    public class Ping : System.MarshalByRefObject
    {
        public string Echo(string buffer)
        {
            return buffer;
        }
    }
}
