namespace galrarix.Eval
{
    /// <summary>
    /// A parsed expression, as returned by Evaluator.Parse. Reading value evaluates it against the
    /// evaluator's environment objects at that moment; an error in a called function is thrown
    /// from the read.
    /// </summary>
    public abstract class opCode : Evaluator.Item
    {
        /// <summary>The empty result: its value is null.</summary>
        public static readonly opCode none = new Evaluator.Constant(null);
    }
}
