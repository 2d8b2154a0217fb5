/*
 * Covers script-host features and writeback value validation. ScriptHost builds a Jint engine with
 * the system library set up, and Run returns the completion value of a script. The tests load
 * modules through require, see an HTTP status through XMLHttpRequest, and abort contexts through
 * ManagementPool. The last test passes values through GroomValuesValidationMethod under each rule
 * type, counting status entries as failures accumulate.
 */
using System;
using galrarix.Types.Writeback;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>The scripting host (006 Library/JintExtend) and writeback value validation (006 WriteBack).</summary>
    public class ScriptingWriteBackTests
    {
        // As the scheduler's TaskEvalJavaScript builds it: a Jint engine with the CLR allowed and the standard library set up on it.
        private static Jint.Engine ScriptHost()
        {
            var engine = new Jint.Engine(cfg => cfg.AllowClr(typeof(galrarix.Library.Data).Assembly));
            new galrarix.Library.JintExtend.Setup(engine, System.IO.Path.GetTempPath(), "", false, true, true, true, null, null, new galrarix.Library.JintExtend.SetupCallbacks());
            return engine;
        }

        private static Jint.Native.JsValue Run(Jint.Engine engine, string script)
        {
            // The completion value is the value of the script's last expression statement.
            return engine.Execute(script).GetCompletionValue();
        }

        [Fact]
        public void Require_EvalModule_GivesItsGlobals_NoExtLibsTakesTheSystemLibraryAway()
        {
            var engine = ScriptHost();

            // The "_eval:" prefix supplies the module source inline, and its top-level variables
            // are properties of the returned object. With "NoExtLibs:" in front, the module gets
            // no lib_sys.
            Assert.Equal(42, Run(engine, "var m = require('_eval:var answer = 6 * 7;'); m.answer").AsNumber());
            Assert.Equal("object", Run(engine, "typeof require('_eval:var a = 1;').lib_sys").AsString());
            Assert.Equal("undefined", Run(engine, "typeof require('NoExtLibs:_eval:var a = 1;').lib_sys").AsString());
        }

        [Fact]
        public void XMLHttpRequest_ServerAnswers404_ScriptSeesTheStatus()
        {
            var listener = new System.Net.HttpListener();
            // The port is drawn at random from 20000 to 39999.
            int port = new Random().Next(20000, 40000);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Only one request is accepted. It is answered with 404 and an empty body.
            listener.BeginGetContext(r => { var c = listener.EndGetContext(r); c.Response.StatusCode = 404; c.Response.Close(); }, null);
            var engine = ScriptHost();
            // The request is asynchronous. ToObject returns the CLR XMLHttpRequest behind the
            // script's object, so its status can be polled from C#.
            var xhr = (galrarix.Library.JintExtend.XMLHttpRequest)Run(engine, "var x = new XMLHttpRequest(); x.open('GET', 'http://127.0.0.1:" + port + "/missing', true); x.send(); x").ToObject();
            // Status stays 0 until the response arrives. Polling stops after about 5 s.
            for (int i = 0; i < 100 && xhr.status == 0; i++) System.Threading.Thread.Sleep(50);
            listener.Close();
            Assert.Equal(404, xhr.status);
        }

        [Fact]
        public void ManagementPool_Kill_AbortsTheScriptContext_ByIdOrIdPrefix()
        {
            // A fresh task code keeps entries left by other tests from matching the kill prefix.
            string task = Guid.NewGuid().ToString("N");
            var first = ScriptHost();
            var second = ScriptHost();
            var other = ScriptHost();
            galrarix.Library.JintExtend.ManagementPool.Add(task + ":1", first, 0);
            galrarix.Library.JintExtend.ManagementPool.Add(task + ":2", second, 0);
            galrarix.Library.JintExtend.ManagementPool.Add(task + "x", other, 0);

            Assert.False(Run(first, "lib_sys.isAborted").AsBoolean());
            // The scheduler kills every script of a task through the "code:" prefix.
            galrarix.Library.JintExtend.ManagementPool.Kill(task + ":", true);

            Assert.True(Run(first, "lib_sys.isAborted").AsBoolean());
            Assert.True(Run(second, "lib_sys.isAborted").AsBoolean());
            Assert.False(Run(other, "lib_sys.isAborted").AsBoolean());
            // An aborted context starts no more timers.
            Assert.True(Run(first, "setTimeout(function () {}, 10) === null").AsBoolean());

            // With false, the full id "taskx" is given, and that context is aborted too.
            galrarix.Library.JintExtend.ManagementPool.Kill(task + "x", false);
            Assert.True(Run(other, "lib_sys.isAborted").AsBoolean());
        }

        [Fact]
        public void WriteBackValidation_RegexYesNoListAndExpressionRules_RejectAndFlagTheRow()
        {
            var writeBack = new galrarix.WriteBack.Generic(new galrarix.Core());
            var dataList = new DataList(new DisplayList());
            // One record exists, so row index 0 is valid and its error flag can be checked.
            dataList.records.Add(new DataRecordItem());
            var status = new StatusList();
            var item = new DisplayItem { description = "Code", validationMethod = galrarix.Schema.Field.FilterValidationMethod.RegularExpression, validationBuffer = "^[A-Z]{3}$" };

            string value = "ABC";
            Assert.True(writeBack.GroomValuesValidationMethod(ref value, null, null, item, dataList, 0, -1, status));
            value = "abc";
            // A failing value adds one status entry and sets hasError on the record. The counts of
            // 1, 2, 3 and 4 show that passing values add nothing.
            Assert.False(writeBack.GroomValuesValidationMethod(ref value, null, null, item, dataList, 0, -1, status));
            Assert.Single(status.items);
            Assert.True(dataList.records[0].hasError);

            item.validationMethod = galrarix.Schema.Field.FilterValidationMethod.BooleanYesNo;
            // "yes" passes the yes/no rule and "perhaps" fails it.
            value = "yes";
            Assert.True(writeBack.GroomValuesValidationMethod(ref value, null, null, item, dataList, 0, -1, status));
            value = "perhaps";
            Assert.False(writeBack.GroomValuesValidationMethod(ref value, null, null, item, dataList, 0, -1, status));
            Assert.Equal(2, status.items.Count);

            // A delimited list: split on "|" when it holds one, else on commas.
            item.validationMethod = galrarix.Schema.Field.FilterValidationMethod.PipeList;
            // This buffer holds a "|", so it splits into "North" and "South, East". That is why
            // "South, East" passes and "East" alone fails.
            item.validationBuffer = "North|South, East";
            value = "South, East";
            Assert.True(writeBack.GroomValuesValidationMethod(ref value, null, null, item, dataList, 0, -1, status));
            value = "East";
            Assert.False(writeBack.GroomValuesValidationMethod(ref value, null, null, item, dataList, 0, -1, status));
            Assert.Equal(3, status.items.Count);

            // A numeric expression result fails only when it is zero.
            item.validationMethod = galrarix.Schema.Field.FilterValidationMethod.Expression;
            // "2 - 1" gives 1, so the row passes whatever the value is. "1 - 1" gives 0 and fails.
            item.validationBuffer = "2 - 1";
            value = "x";
            Assert.True(writeBack.GroomValuesValidationMethod(ref value, null, null, item, dataList, 0, -1, status));
            item.validationBuffer = "1 - 1";
            Assert.False(writeBack.GroomValuesValidationMethod(ref value, null, null, item, dataList, 0, -1, status));
            Assert.Equal(4, status.items.Count);
        }
    }
}
