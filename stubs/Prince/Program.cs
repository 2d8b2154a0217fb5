// Stand-in for the PrinceXML program (prince.exe, an outside HTML-to-PDF renderer that is not here), as 018's
// ConvertToPDF runs it: `prince "<source URL>" -o "<file>" [-s "<css>"] [--http-user=".." --http-password=".."] ...`.
// No renderer is rebuilt: it fetches the source page and writes it to the -o file as it is (HTML, as the report
// stand-ins write their pages); the other options are taken and left unused.
using System;
using System.IO;
using System.Net;

namespace Prince
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string source = "", output = "", user = "", password = "";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "-o" || args[i] == "-s") { if (args[i] == "-o" && i + 1 < args.Length) output = args[i + 1]; i++; }
                else if (args[i].StartsWith("--http-user=")) user = args[i].Substring("--http-user=".Length);
                else if (args[i].StartsWith("--http-password=")) password = args[i].Substring("--http-password=".Length);
                else if (!args[i].StartsWith("-") && source.Length == 0) source = args[i];
            }
            if (source.Length == 0 || output.Length == 0)
            {
                Console.Error.WriteLine("usage: prince <source> -o <file>");
                return 1;
            }
            try
            {
                using (WebClient client = new WebClient())
                {
                    if (user.Length > 0) client.Credentials = new NetworkCredential(user, password);
                    File.WriteAllBytes(output, client.DownloadData(source));
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(source + ": " + ex.Message);
                return 1;
            }
        }
    }
}
