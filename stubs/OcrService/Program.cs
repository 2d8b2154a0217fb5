// Stand-in for the OCR web service (an outside service with API keys) that the scheduler's OCR action calls:
// `mono OcrService.exe http://127.0.0.1:PORT/` answers each form post (apikey, language, filetype, base64Image: the file
// as a base64 data URL) with what Debian's tesseract-ocr reads in the file, as JSON: ParsedResults[0].ParsedText,
// IsErroredOnProcessing and ErrorMessage. A post without an API key is refused. Images only (tesseract reads no PDF).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace OcrService
{
    static class Program
    {
        // The action's language codes whose tesseract names differ.
        static readonly Dictionary<string, string> _languages = new Dictionary<string, string>
        {
            { "chs", "chi_sim" }, { "cht", "chi_tra" }, { "cze", "ces" }, { "dut", "nld" }, { "fre", "fra" }, { "ger", "deu" }, { "gre", "ell" }
        };

        static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine("Listening on " + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        static void Answer(HttpListenerContext context)
        {
            string text = "", error = "";
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                var form = HttpUtility.ParseQueryString(body);
                string image = form["base64Image"] ?? "";
                if ((form["apikey"] ?? "").Trim().Length == 0) error = "No API key";
                else if (!image.Contains(",")) error = "No base64Image";
                else
                {
                    string file = Path.GetTempFileName();
                    File.WriteAllBytes(file, Convert.FromBase64String(image.Substring(image.IndexOf(',') + 1)));
                    string language = form["language"] ?? "eng";
                    if (_languages.ContainsKey(language)) language = _languages[language];
                    ProcessStartInfo start = new ProcessStartInfo("tesseract", "\"" + file + "\" stdout -l " + language)
                        { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
                    using (Process tesseract = Process.Start(start))
                    {
                        text = tesseract.StandardOutput.ReadToEnd();
                        string stderr = tesseract.StandardError.ReadToEnd();
                        tesseract.WaitForExit();
                        if (tesseract.ExitCode != 0) error = stderr.Trim();
                    }
                    File.Delete(file);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            byte[] answer = Encoding.UTF8.GetBytes("{\"ParsedResults\":[{\"ParsedText\":" + HttpUtility.JavaScriptStringEncode(text, true) + "}],"
                + "\"IsErroredOnProcessing\":" + (error.Length > 0 ? "true" : "false") + ",\"ErrorMessage\":" + HttpUtility.JavaScriptStringEncode(error, true) + "}");
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }
    }
}
