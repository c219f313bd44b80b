// Stand-in for the Access database engine, which Mono's System.Data.OleDb does not have: only what
// ClassUsersDB and SendMessage use. The SQL goes on to SQLite (Mono.Data.Sqlite), in the file that
// the connection string's Data Source names; a missing file fails to open, as an Access file does.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        private readonly SqliteConnection connection;

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            connection = new SqliteConnection("Data Source=" + builder["Data Source"] + ";FailIfMissing=True");
        }

        public void Open()
        {
            connection.Open();
        }

        public void Close()
        {
            connection.Close();
        }

        public OleDbCommand CreateCommand()
        {
            return new OleDbCommand(connection.CreateCommand());
        }
    }

    public class OleDbCommand
    {
        private readonly SqliteCommand command;

        public OleDbCommand() : this(new SqliteCommand())
        {
        }

        internal OleDbCommand(SqliteCommand command)
        {
            this.command = command;
        }

        public string CommandText
        {
            get { return command.CommandText; }
            set { command.CommandText = value; }
        }

        // SQLite binds the `?` placeholders in the order the parameters are added, as OleDb does.
        public SqliteParameterCollection Parameters
        {
            get { return command.Parameters; }
        }

        public int ExecuteNonQuery()
        {
            return command.ExecuteNonQuery();
        }
    }

    public class OleDbDataReader
    {
    }

    public class OleDbDataAdapter
    {
    }

    public class OleDbTransaction
    {
    }
}
