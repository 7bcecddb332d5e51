using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace galrovex
{
    /// <summary>
    /// One connection to the application database, the one of EF's connection string JaltaRelDB.
    /// The Dal opens it, runs SQL text or builds commands on Connection, then closes it.
    /// </summary>
    public class SQLConn : IDisposable
    {
        /// <summary>
        /// Name of the first table of every DataSet filled here; the next result sets are
        /// "Result1", "Result2"... Table names are looked up case-insensitively, so "result" works too.
        /// </summary>
        public const string ResultTable = "Result";

        public SqlConnection Connection { get; private set; }

        public SQLConn()
        {
            Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["JaltaRelDB"].ConnectionString);
        }

        public void OpenConnection()
        {
            if (Connection.State != ConnectionState.Open)
                Connection.Open();
        }

        public void CloseConnection()
        {
            Connection.Close();
        }

        /// <summary>
        /// maxRecords 0 reads every row from startRecord on.
        /// </summary>
        public DataSet FillDataSet(string sql, int startRecord = 0, int maxRecords = 0)
        {
            return Fill(new SqlCommand(sql, Connection), startRecord, maxRecords);
        }

        /// <summary>
        /// Reports may run long, so their command has no time limit.
        /// </summary>
        public DataSet FillDataSetForReports(string sql)
        {
            return Fill(new SqlCommand(sql, Connection) { CommandTimeout = 0 }, 0, 0);
        }

        public int ExecuteNonQuery(string sql)
        {
            return ExecuteNonQuery(new SqlCommand(sql));
        }

        /// <summary>
        /// Runs the command on this connection, opening it when the caller has not.
        /// </summary>
        public int ExecuteNonQuery(SqlCommand cmd)
        {
            cmd.Connection = Connection;
            OpenConnection();
            return cmd.ExecuteNonQuery();
        }

        public object ExecuteScalar(string sql)
        {
            OpenConnection();
            return new SqlCommand(sql, Connection).ExecuteScalar();
        }

        private static DataSet Fill(SqlCommand cmd, int startRecord, int maxRecords)
        {
            var ds = new DataSet();
            using (var adapter = new SqlDataAdapter(cmd))
            {
                if (startRecord == 0 && maxRecords == 0)
                    adapter.Fill(ds, ResultTable);
                else
                    adapter.Fill(ds, startRecord, maxRecords, ResultTable);
            }
            return ds;
        }

        public void Dispose()
        {
            Connection.Dispose();
        }
    }
}
