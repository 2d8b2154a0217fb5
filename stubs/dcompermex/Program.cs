// Stand-in for dcompermex, the Windows tool that sets a DCOM application's identity ("-runas {AppID} <account>"): this
// machine has no DCOM. It appends the arguments it was given, one call a line, to dcompermex.txt beside it and ends with 0.
using System;
using System.IO;

namespace dcompermex
{
    static class Program
    {
        static int Main(string[] args)
        {
            string[] quoted = Array.ConvertAll(args, a => a.Contains(" ") ? "\"" + a + "\"" : a);
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dcompermex.txt"), string.Join(" ", quoted) + Environment.NewLine);
            return 0;
        }
    }
}
