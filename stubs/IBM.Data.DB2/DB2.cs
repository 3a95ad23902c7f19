// Stand-in for IBM's DB2 client (IBM.Data.DB2): no IBM client for .NET Framework can be had here,
// and there is no DB2 server to reach. It holds only the members that DB2DataAccess calls. Opening
// a DB2Connection always throws, so DB2DataAccess.IsUseful answers false and every other call
// throws before anything is sent.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Xml;

namespace IBM.Data.DB2
{
    public class DB2Connection : IDisposable
    {
        public DB2Connection(string connectionString)
        {
        }

        public ConnectionState State
        {
            get { return ConnectionState.Closed; }
        }

        public void Open()
        {
            throw new InvalidOperationException("No DB2 server is reachable: this IBM.Data.DB2 is a stand-in without a client.");
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }

        public DB2Transaction BeginTransaction(IsolationLevel isolationLevel)
        {
            Open();
            return null;
        }

        public DataTable GetSchema(string collectionName)
        {
            Open();
            return null;
        }
    }

    /// <summary>
    /// No connection opens, so no transaction is ever made.
    /// </summary>
    public abstract class DB2Transaction : DbTransaction
    {
    }

    /// <summary>
    /// No command runs, so no reader is ever made.
    /// </summary>
    public abstract class DB2DataReader : DbDataReader
    {
    }

    public class DB2Parameter
    {
        public string ParameterName;
        public object Value;
        public ParameterDirection Direction = ParameterDirection.Input;
    }

    public class DB2ParameterCollection : List<DB2Parameter>
    {
        public DB2Parameter Add(string parameterName, object value)
        {
            DB2Parameter parameter = new DB2Parameter();
            parameter.ParameterName = parameterName;
            parameter.Value = value;
            Add(parameter);
            return parameter;
        }
    }

    public class DB2Command
    {
        public CommandType CommandType = CommandType.Text;
        public string CommandText;
        public int CommandTimeout = 30;
        public DB2Connection Connection;
        public DB2Transaction Transaction;
        public readonly DB2ParameterCollection Parameters = new DB2ParameterCollection();

        public int ExecuteNonQuery()
        {
            Connection.Open();
            return 0;
        }

        public object ExecuteScalar()
        {
            Connection.Open();
            return null;
        }

        public DB2DataReader ExecuteReader(CommandBehavior behavior)
        {
            Connection.Open();
            return null;
        }

        public XmlReader ExecuteXmlReader()
        {
            Connection.Open();
            return null;
        }
    }

    public class DB2DataAdapter
    {
        private DB2Command selectCommand;

        public DB2DataAdapter(DB2Command selectCommand)
        {
            this.selectCommand = selectCommand;
        }

        public int Fill(DataSet dataSet)
        {
            selectCommand.Connection.Open();
            return 0;
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            return Fill(dataSet);
        }

        public int Fill(DataSet dataSet, int startRecord, int maxRecords, string srcTable)
        {
            return Fill(dataSet);
        }
    }
}
