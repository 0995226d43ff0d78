/*
 * Reads account rows from the cuentas table for one RFC and maps them to QBAccount objects. Each
 * method binds @rfc plus any extra filter through FactorySqlConnection and runs the query on an
 * ISqlConnectionDB. That connection calls back once per row, and readCuenta fills an entity from
 * each row. Nothing here catches exceptions, so database errors reach the caller.
 */
using Model.Abstract;
using Model.Entities;
using Model.Helpers;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Model.Concrete
{
    public class SqlQBAccountRepository : IQBAccountRepository
    {
        /// <summary>
        /// Either the injected connection or the factory's default when the constructor receives
        /// null.
        /// </summary>
        private ISqlConnectionDB sqlConnection;
        private FactorySqlConnection factoryConnection;
        public SqlQBAccountRepository(ISqlConnectionDB sqlConnection = null)
        {
            factoryConnection = new FactorySqlConnection();
            if (sqlConnection == null)
            {
                sqlConnection = factoryConnection.getConnection();
            }
            this.sqlConnection = sqlConnection;
        }
                
        /// <summary>
        /// Returns all accounts of the RFC sorted by nombre; the list is empty when none exist.
        /// </summary>
        public IEnumerable<QBAccount> getAccounts(string rfc)
        {
            var sql = queryGetAll();
            var accounts = new List<QBAccount>();            
            var parameters = new List<IDataParameter>();
            parameters.Add(factoryConnection.getParameter("@rfc", rfc));
                
            sqlConnection.query(sql,
                (dataReader) => {
                    var cuenta = new QBAccount();
                    readCuenta(cuenta, dataReader);
                    accounts.Add(cuenta);
                }, parameters);
            return accounts;
        }
        /// <summary>
        /// Looks up one account by ListId and RFC; returns null when no row matches, and if several
        /// did, each callback replaces cuenta so the last row read is returned.
        /// </summary>
        public QBAccount getAccountBy(CuentaAgrupada cuentaAgrupada)
        {
            QBAccount cuenta = null;
            var sql = queryGetBy();                
            var parameters = new List<IDataParameter>();

            parameters.Add(factoryConnection.getParameter("@rfc", cuentaAgrupada.Rfc));
            parameters.Add(factoryConnection.getParameter("@listId", cuentaAgrupada.ListId));
            sqlConnection.query(sql, (dataReader) => {
                cuenta = new QBAccount();
                readCuenta(cuenta, dataReader);
            },parameters);
            return cuenta;
        }
        /// <summary>
        /// Finds the account of this RFC whose specialAccount column holds the fixed value
        /// satExchangeGainLoss; returns null when none is marked, and the last row read if several
        /// are.
        /// </summary>
        public QBAccount getEspecialAccount(string rfc)
        {
            var sql = queryGetEspecialAccount();
            QBAccount account = null;

            var parameters = new List<IDataParameter>();
            parameters.Add(factoryConnection.getParameter("@rfc", rfc));
            parameters.Add(factoryConnection.getParameter("@specialAccount", "satExchangeGainLoss"));
                 sqlConnection.query(sql, (dataReader) => {
                     account = new QBAccount();
                     readCuenta(account, dataReader);
                 }, parameters);            
            return account;
        }

        /// <summary>
        /// Columns are read by name from SELECT *, so each name must exist in the cuentas table;
        /// fecha is read as a date and all others as strings.
        /// </summary>
        private void readCuenta(QBAccount cuenta, IDataReader dataReader)
        {      
            cuenta.AccountQB = dataReader.parseToString("account");
            cuenta.Nombre = dataReader.parseToString("nombre");
            cuenta.ListId = dataReader.parseToString("listid");
            cuenta.Descripcion = dataReader.parseToString("descripcion");
            cuenta.Nivel = dataReader.parseToString("nivel");
            cuenta.Fecha = dataReader.parseToDate("fecha");
            cuenta.Naturaleza = dataReader.parseToString("naturaleza");
            cuenta.CtaBanco = dataReader.parseToString("ctaBanco");
            cuenta.Banco = dataReader.parseToString("banco");
            cuenta.Tipo = dataReader.parseToString("tipo");
            cuenta.SpecialAccount = dataReader.parseToString("specialAccount");
            cuenta.Rfc = dataReader.parseToString("rfc");
            cuenta.Padre = dataReader.parseToString("padre");
        }

        private string queryGetAll()
        {
            var sql = $"SELECT * FROM cuentas WHERE rfc=@rfc ORDER BY nombre ASC";            
            return sql;
        }
        private string queryGetBy()
        {
            var sql = $"SELECT * FROM cuentas WHERE listid = @listid AND rfc=@rfc";
            return sql;
        }
        private string queryGetEspecialAccount()
        {
            var sql = $"SELECT * FROM cuentas WHERE specialAccount = @specialAccount AND rfc=@rfc ";
            return sql;           
        }

    }
}
