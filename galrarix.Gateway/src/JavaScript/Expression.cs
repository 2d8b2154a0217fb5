/*
 * Evaluates expression text for script callers, either locally with an evaluator built on first
 * use or on the server through the gateway query service. Text that references user functions,
 * system property functions or private system variables is moved to the server path. The query
 * item and the evaluator are each created once per instance and reused on later calls.
 */
using System;
using System.Linq;

using galrarix.Library;
using galrarix.Eval;

namespace galrarix.Gateway.JavaScript
{
  public class Expression
  {
    AppContext context;
    galrarix.Eval.Evaluator evaluator;
    /// <summary>
    /// Query item built and validated at product level on the first server-side call, then reused
    /// as the context for every later server-side evaluation.
    /// </summary>
    galrarix.Query.Command.Item qi;

    public Expression(AppContext context)
    {
      this.context = context;
    }
    

    public Object Eval(string buffer)
    {
      return this.Eval(buffer, false);
    }

    public Object Eval(string buffer, bool serverSide)
    {

      // Null or empty input returns null without evaluating anything.
      if (buffer == null)
        return null;
      if (buffer.ToString().Length == 0)
        return null;

      // Removes an _Expression(...) wrapper by keeping the text after the first '(' and then
      // dropping the last character of the trimmed result, which is the closing parenthesis.
      if (buffer.Trim().StartsWith("_Expression("))
      {
        buffer = Library.Strings.MidZ(buffer, buffer.IndexOf("(") + 1, buffer.Length);
        buffer = Library.Strings.MidZ(buffer.Trim(), 0, buffer.Trim().Length - 1);
      }

      // added to support private system vars like "{_System.Rest.Usid}" and private (protected) system functions such as SystemPropertyGet
      // if the expression requests access to system private data then migrate this to evaluate in the context of a query that has the expression builtin functions "SystemPropertyGet" and "SystemPropertySet"
      if (!serverSide)
      {
        // A quick substring check comes first, so the full token list is searched only when one of
        // these fragments appears.
        if (buffer.Contains("User") || buffer.Contains("SystemProp") || buffer.Contains("StateVale") || buffer.Contains("{_System."))
        {
          // Any listed user function, system property function or private system variable switches
          // the call to the server query service instead of the local evaluator.
          if (Strings.MatchFoundInList(buffer, true, new string[] {
                "UserName(",
                "UserDescription(",
                "UserEmail(",
                "UserGroup(",
                "UserIsAdmin(",
                "UserIsPublic(",
                "UserLanguageCode(",
                "UserCultureCode(",
                "UserToken(",
                "UserSecurityMatchList(",
                "UserInList(",
                "SystemPropertyGet(",
                "SystemPropertySet(",
                "SystemPropertySet(",
                "{_System.Rest.Usid}",
                "{_System.Rest.URL}"
            }, true))
          {
            serverSide = true;
          }
        }

      }


      if (serverSide)
      {
        if (qi == null)
        {
          qi = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "System", "Company");
          context.gateway.query.Validate(context.userSessionID, ref qi, galrarix.Query.ValidLevel.Product);
        }

        return context.gateway.query.ExpressionExecute(context.userSessionID, context.serviceCode, buffer, qi);
      }
      // The local evaluator uses universal syntax and gets the shared eval objects; when the
      // gateway's local core is active, its functions are also registered and the shared objects
      // are pointed at it.
      if (evaluator == null)
      {
        evaluator = new galrarix.Eval.Evaluator(galrarix.Eval.eParserSyntax.Universal);
        galrarix.Query.ProcessEvalSharedObjects ss = new galrarix.Query.ProcessEvalSharedObjects();
        evaluator.AddEnvironmentFunctions(ss);
        if (context.gateway.localIsActive)
        {
          ss.core = context.gateway.coreLocal;
          evaluator.AddEnvironmentFunctions(context.gateway.coreLocal);
        }
      }

      return evaluator.Parse(buffer).value;
    }

  }
}
