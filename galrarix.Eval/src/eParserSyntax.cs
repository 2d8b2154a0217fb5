namespace galrarix.Eval
{
    /// <summary>
    /// The syntax an Evaluator is created for. Every caller hands the evaluator the same product
    /// expression text: the inside of "_Expression(...)", an ##IF(...) condition, a RowSkip(...)
    /// line, a writeback validation buffer or a column expression, written with VB words
    /// (IIF( Val({%Amount}) &lt; 1000 , "a", "b" ), 12=12 AND 1=1, &lt;&gt;), C/JavaScript
    /// operators (1 == 1 &amp;&amp; (a==b || c==x), !=, !) or SQL spellings ('Writeback',
    /// OR, NOT). The members name where the text comes from; the grammar accepts the union of those
    /// spellings, so each member parses the same text the same way.
    /// </summary>
    public enum eParserSyntax
    {
        /// <summary>No particular source (filter values resolved inside a block).</summary>
        None,
        /// <summary>VB words and operators (filter values).</summary>
        VB,
        /// <summary>C/JavaScript operators (output header and grabber expressions).</summary>
        JavaScript,
        /// <summary>SQL spellings: quoted strings, =, &lt;&gt;, AND/OR (named filter expressions).</summary>
        SQL_Like,
        /// <summary>Scheduler writeback mapping expressions and row filters.</summary>
        Extendend,
        /// <summary>Process context expressions.</summary>
        StandardEval,
        /// <summary>Gateway JavaScript bridge (lib_app.expression.Eval).</summary>
        Universal,
        /// <summary>Gateway query expressions.</summary>
        _QUERY,
        /// <summary>Column alias expressions of the SQL builder.</summary>
        Table,
        /// <summary>Data provider connection expressions.</summary>
        JalraNex,
        /// <summary>Query process column, filter and RowSkip expressions.</summary>
        dragonfly,
        /// <summary>Sellarenlised query output overrides and deletion criteria.</summary>
        osmmsEval,
        /// <summary>Writeback validation and output expressions.</summary>
        opencalcV2,
        /// <summary>Filter description expressions.</summary>
        tildeGT_s,
        /// <summary>Data grid column expressions.</summary>
        Legacy_mdDatagrid
    }
}
