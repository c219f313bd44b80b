/*
 * Holds the public OLE DB connection, command, reader, adapter, transaction and dataset fields,
 * plus a static connection string, for database access code.
 */
using System.Data;
using System.Data.OleDb;

public class ClassUsersDB
{    
    public OleDbConnection ConnectionDB;
    public OleDbCommand CommandDB = new OleDbCommand();
    public OleDbDataReader DataReaderDB;
    public OleDbDataAdapter DataAdapterDB = new OleDbDataAdapter();
    public OleDbTransaction TransactionDB;
    public DataSet DataSetDB = new DataSet();
    public static string connectionstring = "";

}
