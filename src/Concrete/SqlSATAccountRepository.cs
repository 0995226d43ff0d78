/*
 * Loads the catalogue of SAT account codes from the listaSat table, sorted by account. Each row is
 * mapped to a SATAccount carrying its code and name.
 */
using Model.Abstract;
using Model.Entities;
using Model.Helpers;
using System.Collections.Generic;
using System.Data;

namespace Model.Concrete
{
    public class SqlSATAccountRepository : ISATAccountRepository
    {
        #region Attributes
        private ISqlConnectionDB sqlConnection;
        private FactorySqlConnection factoryConnection;
        #endregion Attributes

        #region Constructor
        public SqlSATAccountRepository(ISqlConnectionDB sqlConnection = null)
        {
            this.factoryConnection = new FactorySqlConnection();
            if(sqlConnection == null)
            {
                sqlConnection = factoryConnection.getConnection();
            }
            this.sqlConnection = sqlConnection;
        }
        #endregion Constructor

        #region ISATAccountRepository Methods
        public IEnumerable<SATAccount> getAccounts()
        {
            string query = queryGetAll();
            var accounts = new List<SATAccount>();
            // null is passed as the parameter list because the query takes no parameters.
            sqlConnection.query(query, delegate (IDataReader dataReader) { 
                var account = new SATAccount();
                readCuenta(account, dataReader);
                accounts.Add(account);
            }, null);
            return accounts;
        }
        #endregion ISATAccountRepository Methods

        #region Helper Methods
        private void readCuenta(SATAccount cuenta, IDataReader dataReader)
        {
            // The account column fills AccountSat and name fills Nombre; no other column is read.
            cuenta.AccountSat = dataReader.parseToString("account");
            cuenta.Nombre = dataReader.parseToString("name");
        }

        private string queryGetAll()
        {
            string query = "SELECT * FROM listaSat ORDER BY account ASC";
            return query;
        }
        #endregion Helper Methods
    }
}
