/*
 * Runs SQL against MySQL using the connection string named "MySql" in the application
 * configuration, read once at construction. Each call opens and disposes its own connection, so no
 * transaction or session state carries between calls. The commit, rollback, open and close methods
 * only print a message.
 */
using Model.Abstract;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;

namespace Model.Concrete
{
	public class MySqlConnectionDB : ISqlConnectionDB
	{
		private string connectionString;
		private int commandTimeout;
		/// <summary>
		/// The timeout is in seconds and applies to query and nonQuery commands; by the ADO.NET
		/// convention a value of 0 means no limit.
		/// </summary>
		public MySqlConnectionDB(int commandTimeout = 0)
		{
			this.commandTimeout = commandTimeout;
			connectionString = getString();
		}

		/// <summary>
		/// Calls read once per row while the reader sits on that row. The reader is disposed when
		/// the loop ends, so read must copy values rather than keep the reader.
		/// </summary>
		public void query(string sql, Action<IDataReader> read, List<IDataParameter> parameters = null)
		{
			using (MySqlConnection connection = new MySqlConnection(connectionString))
			{
				connection.Open();
				using (MySqlCommand command = new MySqlCommand(sql, connection))
				{
					command.CommandTimeout = commandTimeout;				

					if (parameters != null && parameters.Count > 0)
						command.Parameters.AddRange(parameters.ToArray());				

					using (MySqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							read.Invoke(reader);
						}
					}
				}
			}
		}

		public int nonQuery(string sql, List<IDataParameter> parameters = null)
		{
			int RowsAffected = 0;
			using (MySqlConnection connection = new MySqlConnection(connectionString))
			{
				connection.Open();
				using (MySqlCommand command = new MySqlCommand(sql, connection))
				{
					command.CommandTimeout = commandTimeout;
					if (parameters != null && parameters.Count > 0)
					{
						command.Parameters.AddRange(parameters.ToArray());						
					}
					RowsAffected = command.ExecuteNonQuery();
				}
			}
			return RowsAffected;
		}

		public int nonQueryScalar(string sql, List<IDataParameter> parameters = null)
		{
			int RowsAffected = 0;
			using (MySqlConnection connection = new MySqlConnection(connectionString))
			{
				connection.Open();
				// Appends a second statement so that ExecuteScalar returns the auto-increment id
				// generated on this connection; a null or non-numeric result leaves 0. For
				// example, an insert that creates id 42 returns 42, not the affected row count.
				sql += ";SELECT LAST_INSERT_ID()";
				Console.WriteLine(sql);
				using (MySqlCommand command = new MySqlCommand(sql, connection))
				{					
					if (parameters != null && parameters.Count > 0)
					{
						command.Parameters.Clear();
						command.Parameters.AddRange(parameters.ToArray());						
					}
					var obj = command.ExecuteScalar();
					Console.WriteLine("return obj:" + obj);
					if (obj != null)
					{
						int.TryParse(obj.ToString(), out RowsAffected);						
					}
				}
			}
			Console.WriteLine("RowsAffected:" + RowsAffected);
			return RowsAffected;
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
		public static string getString()
		{
			string connectionString = ConfigurationManager.ConnectionStrings["MySql"].ConnectionString;
			return connectionString;
		}

	}
}
