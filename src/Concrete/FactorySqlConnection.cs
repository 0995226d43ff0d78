/*
 * Hands out MySQL-backed database objects: a new MySqlConnectionDB on each call, and
 * MySqlParameter instances. Callers can then work only through ISqlConnectionDB and
 * IDataParameter.
 */
using Model.Abstract;
using MySql.Data.MySqlClient;
using System.Data;

namespace Model.Concrete
{
    public class FactorySqlConnection
    {
        public ISqlConnectionDB getConnection()
        {
            ISqlConnectionDB connection = new MySqlConnectionDB();
            return connection;
        }
        public IDataParameter getParameter(string parameterName, object value)
        {
            MySqlParameter parameter = new MySqlParameter();
            parameter.ParameterName = parameterName;
            parameter.Value = value;
            return parameter;
        }
    }
}
