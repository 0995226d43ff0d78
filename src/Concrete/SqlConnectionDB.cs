/*
 * Runs SQL Server commands for the repositories, opening a new SqlConnection for each call from
 * the SqlServer connection string in the application configuration. The using blocks close that
 * connection when the call ends. query streams rows to a callback, nonQuery returns the
 * affected-row count, and nonQueryScalar appends SELECT SCOPE_IDENTITY() to return a generated
 * identity. Because each call owns its connection, commit, rollback, open and close have nothing
 * to act on. They only write a console message, and commit and rollback return true.
 */
using Model.Abstract;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace Model.Concrete
{
    public class SqlConnectionDB : ISqlConnectionDB
    {
        private string connectionString;
        /// <summary>
        /// Applied in query and nonQuery; with the default 0, SqlCommand waits without a time
        /// limit.
        /// </summary>
        private int commandTimeout;
        public SqlConnectionDB(int commandTimeout = 0)
        {
            this.commandTimeout = commandTimeout;
            connectionString = getString();
        }
        /// <summary>
        /// The reader is valid only inside the callback and is disposed after the last row, so the
        /// callback must copy what it needs. Exceptions are not caught here and reach the
        /// repository.
        /// </summary>
        public void query(string sql, Action<IDataReader> read, List<IDataParameter> parameters = null)
        {
            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();
                using (var command = new SqlCommand(sql, conn))
                {
                    command.CommandTimeout = commandTimeout;
                    if (parameters != null && parameters.Count > 0)
                        command.Parameters.AddRange(parameters.ToArray());
                    using (SqlDataReader dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            read(dataReader);
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Returns the count reported by ExecuteNonQuery, which the repositories turn into true
        /// when it is above zero.
        /// </summary>
        public int nonQuery(string sql, List<IDataParameter> parameters = null)
        {
            var rowsAffected = 0;
            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();
                using (var command = new SqlCommand(sql, conn))
                {
                    command.CommandTimeout = commandTimeout;
                    if (parameters != null && parameters.Count > 0) {
                        command.Parameters.AddRange(parameters.ToArray());
                    }
                    rowsAffected =command.ExecuteNonQuery();
                }
            }
            return rowsAffected;
        }
        /// <summary>
        /// Returns, as an int, the identity value generated in the same scope by the given
        /// statement. It does not set CommandTimeout, so the SqlCommand default applies instead of
        /// the configured value.
        /// </summary>
        public int nonQueryScalar(string sql, List<IDataParameter> parameters = null)
        {
            var rowsAffected = 0;
            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();
                sql += ";SELECT SCOPE_IDENTITY()";
                Console.WriteLine(sql);
                using (var command = new SqlCommand(sql, conn))
                {
                    if (parameters != null && parameters.Count > 0)
                    {
                        command.Parameters.Clear();
                        command.Parameters.AddRange(parameters.ToArray());
                    }
                    object rowsAffectedObj = command.ExecuteScalar();
                    Console.WriteLine("return obj:"+rowsAffectedObj.ToString());
                    if (rowsAffectedObj != null)
                    {
                        // SCOPE_IDENTITY returns a numeric value, for example 42, whose text "42"
                        // parses to 42. When no identity was generated the result is NULL, its
                        // text is empty, TryParse fails and 0 is returned.
                        Int32.TryParse(rowsAffectedObj.ToString(), out rowsAffected);
                    }
                }
            }
            Console.WriteLine("RowsAffected:"+rowsAffected);
            return rowsAffected;
        }
        public bool commit()
        {
            Console.WriteLine("No deberia ejecutarse nunca.");
            return true;
        }
        public bool rollback()
        {
            Console.WriteLine("No deberia ejecutarse nunca.");
            return true;
        }
        public void open()
        {
            Console.WriteLine("No deberia ejecutarse nunca.");
        }
        public void close()
        {
            Console.WriteLine("No deberia ejecutarse nunca.");
        }

        /// <summary>
        /// ConfigurationManager returns null for an unknown name, so a missing SqlServer entry
        /// throws a NullReferenceException here, which surfaces in the constructor.
        /// </summary>
        public static string getString()
        {
            var result = ConfigurationManager.ConnectionStrings["SqlServer"].ConnectionString;
            return result;
        }
    }
}
