/*
 * Transaction that only records its connection and isolation level. Commit and Rollback do
 * nothing, so no work is grouped or undone. The single-argument constructor leaves the level
 * Unspecified.
 */
using System.Data;
using System.Data.Common;

namespace galrarix.DataProvider
{
    public class Transaction : DbTransaction
    {
        private DbConnection _conn;
        private IsolationLevel _isolationLevel = IsolationLevel.Unspecified;

        public Transaction(DbConnection conn, IsolationLevel isolationLevel)
            : base()
        {
            _conn = conn;
            _isolationLevel = isolationLevel;
        }

        public Transaction(DbConnection conn)
            : base()
        {
            _conn = conn;
        }

        public override void Commit()
        {
        }

        protected override DbConnection DbConnection
        {
            // Returns the connection passed in at construction, whatever its type.
            get { return _conn; }
        }

        public override System.Data.IsolationLevel IsolationLevel
        {
            get { return _isolationLevel; }
        }

        public override void Rollback()
        {
        }
    }
}
