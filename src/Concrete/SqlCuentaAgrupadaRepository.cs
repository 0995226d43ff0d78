/*
 * Reads and writes the CuentasAgrupadas table, which links a company's account (keyed by rfc and
 * listid) to a SAT account code, an active flag and a parent listid. Each public method takes its
 * SQL from a private query helper and binds named parameters through the FactorySqlConnection. It
 * then runs the statement on the shared ISqlConnectionDB, whose per-row callback fills a
 * CuentaAgrupada through readCuenta. The list reads join Cuentas to CuentasAgrupadas on listid, so
 * each result carries both the account details and its grouping data. Writes report true only when
 * the statement affects at least one row.
 */
using Model.Abstract;
using Model.Entities;
using Model.Helpers;
using System;
using System.Collections.Generic;
using System.Data;

namespace Model.Concrete
{
    public class SqlCuentaAgrupadaRepository : ICuentaAgrupadaRepository
    {
        #region Attributes
        /// <summary>
        /// Shared by every method. It is either injected or taken from the factory in the
        /// constructor.
        /// </summary>
        private ISqlConnectionDB sqlConnection;
        /// <summary>
        /// Creates the parameters and the default connection. It is built in the constructor
        /// whether or not a connection is injected.
        /// </summary>
        private FactorySqlConnection factoryConnection;
        #endregion Attributes

        #region Constructor
        /// <summary>
        /// Passing null, or nothing at all, makes the repository take its own connection from the
        /// factory.
        /// </summary>
        public SqlCuentaAgrupadaRepository(ISqlConnectionDB sqlConnection = null)
        {
            this.factoryConnection = new FactorySqlConnection();
            if(sqlConnection == null)
            {
                sqlConnection = factoryConnection.getConnection();
            }
            this.sqlConnection = sqlConnection;
        }
        #endregion Constructor

        #region ICuentaAgrupada Members
        public IEnumerable<CuentaAgrupada> getCuentas(string rfc)
        {
            // Fixed level sent as @Nivel. Changing it changes which depth of the account tree is
            // listed.
            int nivelMaximo = 1;
            string query = queryGetCuentas();
            var cuentas = new List<CuentaAgrupada>();
            List<IDataParameter> parameters = new List<IDataParameter>();
            parameters.Add(factoryConnection.getParameter("@Rfc", rfc));
            parameters.Add(factoryConnection.getParameter("@Nivel", nivelMaximo));
            // The delegate runs once per result row, so an empty result gives an empty list, never
            // null.
            sqlConnection.query(query, delegate (IDataReader dataReader)
            {
                var cuenta = new CuentaAgrupada();
                readCuenta(cuenta, dataReader);
                cuentas.Add(cuenta);
            }, parameters);
            return cuentas;
        }

        /// <summary>
        /// Lists the accounts whose padre equals listId, ordered by account number. One call
        /// returns only direct children; deeper levels need another call per child.
        /// </summary>
        public IEnumerable<CuentaAgrupada> getCuentasHijas(string rfc, string listId)
        {
                string query = queryGetCuentasHijas();
                var cuentas = new List<CuentaAgrupada>();
                List<IDataParameter> parameters = new List<IDataParameter>();
                parameters.Add(factoryConnection.getParameter("@Rfc", rfc));
                parameters.Add(factoryConnection.getParameter("@ListId", listId));
                sqlConnection.query(query, delegate (IDataReader dataReader)
                {
                    var cuenta = new CuentaAgrupada();
                    readCuenta(cuenta, dataReader);
                    cuentas.Add(cuenta);
                }, parameters);
            return cuentas;
        }

        /// <summary>
        /// Selects only the CuentasAgrupadas columns. If several rows match, each replaces the
        /// previous object and the last one wins. No match, or an exception (which is printed to
        /// the console), gives null.
        /// </summary>
        public CuentaAgrupada getCuentaBy(object rfc, string listId)
        {
            string query = queryGetCuentaBy();
            CuentaAgrupada cuenta = null;
            try
            {
                List<IDataParameter> parameters = new List<IDataParameter>();
                parameters.Add(factoryConnection.getParameter("@Rfc", rfc));
                parameters.Add(factoryConnection.getParameter("@ListId", listId));
                sqlConnection.query(query, delegate (IDataReader dataReader)
                {
                    cuenta = new CuentaAgrupada();
                    readCuenta(cuenta, dataReader);
                }, parameters);
            }catch(Exception exc)
            {
                Console.WriteLine(exc);
            }
            return cuenta;
        }

        /// <summary>
        /// Does not delete the row: it sets cuentaSat to 0 for the rfc/listid pair and keeps activo
        /// and padre. Returns false both when no row matched and when the update throws, since the
        /// exception is caught and printed.
        /// </summary>
        public bool desagrupar(CuentaAgrupada cuentaAgrupada)
        {
            bool saved = false;
            string query = queryDesagrupar();
            try
            {
                List<IDataParameter> parameters = new List<IDataParameter>();
                parameters.Add(factoryConnection.getParameter("@Rfc", cuentaAgrupada.Rfc));
                parameters.Add(factoryConnection.getParameter("@ListId", cuentaAgrupada.ListId));
                int rows = sqlConnection.nonQuery(query, parameters);
                saved = rows > 0;
            }catch(Exception exc)
            {
                Console.WriteLine(exc);
            }
            return saved;
        }

        /// <summary>
        /// Deletes the grouping row outright. Unlike desagrupar, a failing statement is not caught
        /// and reaches the caller.
        /// </summary>
        public bool remove(CuentaAgrupada cuentaAgrupada)
        {
            bool saved = false;
            string query = queryRemove();
            List<IDataParameter> parameters = new List<IDataParameter>();
            parameters.Add(factoryConnection.getParameter("@Rfc", cuentaAgrupada.Rfc));
            parameters.Add(factoryConnection.getParameter("@ListId", cuentaAgrupada.ListId));
            int rows = sqlConnection.nonQuery(query, parameters);
            saved = rows > 0;
            return saved;
        }

        /// <summary>
        /// Inserts a new row without checking for an existing rfc/listid pair, so any refusal of a
        /// duplicate comes from the database. Exceptions are not caught.
        /// </summary>
        public bool save(CuentaAgrupada cuentaAgrupada)
        {
            bool saved = false;
            string query = querySave();
            List<IDataParameter> parameters = new List<IDataParameter>();
            parameters.Add(factoryConnection.getParameter("@listid", cuentaAgrupada.ListId));
            parameters.Add(factoryConnection.getParameter("@cuentaSat", cuentaAgrupada.AccountSat));
            parameters.Add(factoryConnection.getParameter("@activo", cuentaAgrupada.Activo));
            parameters.Add(factoryConnection.getParameter("@rfc", cuentaAgrupada.Rfc));
            parameters.Add(factoryConnection.getParameter("@padre", cuentaAgrupada.Padre));
            int rows = sqlConnection.nonQuery(query, parameters);
            saved = rows > 0;
            return saved;
        }
        #endregion ICuentaAgrupada Members

        #region Helper Method

        /// <summary>
        /// Maps columns by the aliases chosen in the select helpers, so renaming an alias there
        /// must be matched here. activo falls back to false.
        /// </summary>
        private void readCuenta(CuentaAgrupada cuenta, IDataReader dataReader)
        {
            cuenta.AccountSat = dataReader.parseToString("CuentaSat");
            cuenta.ListId = dataReader.parseToString("listid");
            cuenta.AccountNumber = dataReader.parseToString("account");
            cuenta.FullName = dataReader.parseToString("nombre");
            cuenta.Descripcion = dataReader.parseToString("descripcion");
            cuenta.Level = dataReader.parseToString("nivel");
            cuenta.Fecha = dataReader.parseToDate("fecha");
            cuenta.Naturaleza = dataReader.parseToString("naturaleza");
            cuenta.Tipo = dataReader.parseToString("tipo");
            cuenta.Activo = dataReader.parseToBool("activo", false);
            cuenta.Padre = dataReader.parseToString("padre");
            cuenta.Rfc = dataReader.parseToString("rfc");
        }

        private string queryGetCuentas()
        {
            string tableCuenta = "Cuentas";
            string tableCuentasAgrupadas = "CuentasAgrupadas";
            // The aliases give readCuenta fixed column names, whichever table each value comes
            // from.
            string selectFields = "CA.cuentaSat AS CuentaSat, C.listid AS listid, C.account AS account, C.nombre AS nombre, C.descripcion AS descripcion, C.nivel AS nivel, C.fecha AS fecha, C.naturaleza AS naturaleza, C.tipo AS tipo, CA.activo AS activo, CA.padre AS padre, CA.rfc AS rfc";
            string query = "";
            query += "SELECT " + selectFields + " FROM " + tableCuenta + " C, " + tableCuentasAgrupadas + " CA ";
            // Comma join tied together by ListId equality. Without C.ListId=CA.ListId, the query
            // would return every pairing of the two tables' rows for the rfc.
            query += "WHERE C.Rfc=@Rfc AND CA.Rfc=@Rfc AND C.nivel=@Nivel AND C.ListId=CA.ListId";
            return query;
        }

        private string queryGetCuentaBy()
        {
            string table = "CuentasAgrupadas";
            string selectFields = "CA.listid AS listid, CA.cuentaSat AS CuentaSat, CA.activo AS activo, CA.padre AS padre, CA.rfc AS rfc";
            string query = "";
            query += "SELECT " + selectFields + " FROM " + table + " CA ";
            query += "WHERE CA.Rfc=@Rfc AND CA.ListId=@ListId";
            return query;
        }

        private string queryGetCuentasHijas()
        {
            string tableCuenta = "Cuentas";
            string tableCuentasAgrupadas = "CuentasAgrupadas";
            string selectFields = "CA.cuentaSat AS CuentaSat, C.listid AS listid, C.account AS account, C.nombre AS nombre, C.descripcion AS descripcion, C.nivel AS nivel, C.fecha AS fecha, C.naturaleza AS naturaleza, C.tipo AS tipo, CA.activo AS activo, CA.padre AS padre, CA.rfc AS rfc";
            string query = "";
            query += "SELECT " + selectFields + " FROM " + tableCuenta + " C, " + tableCuentasAgrupadas + " CA ";
            // CA.padre=@ListId picks the children of the given account. Sorting by account gives a
            // stable display order.
            query += "WHERE C.listid=CA.ListId AND C.Rfc=@Rfc AND CA.Rfc=@Rfc AND CA.padre=@ListId ORDER BY C.account ASC";
            return query;
        }

        private string queryRemove()
        {
            string table = "CuentasAgrupadas";
            string query = "DELETE FROM "+table+" WHERE rfc=@Rfc AND listid=@ListId";
            return query;
        }

        private string querySave()
        {
            string tableCuentasAgrupadas = "CuentasAgrupadas";
            string query = "";
            query += "INSERT INTO " + tableCuentasAgrupadas + "(listid, cuentaSat, activo, rfc, padre)";
            // No space separates this from the column list, but the closing parenthesis already
            // ends it before VALUES.
            query += "VALUES(@listid, @cuentaSat, @activo, @rfc, @padre)";
            return query;
        }

        private string queryDesagrupar()
        {
            string tableCuentasAgrupadas = "CuentasAgrupadas";
            string query = "";
            // Zeroing cuentaSat is what ungrouping means here; the row and its padre stay.
            query += "UPDATE " + tableCuentasAgrupadas + " SET cuentaSat=0 WHERE rfc=@Rfc AND listid=@ListId";
            return query;
        }

        #endregion Helper Method
    }
}
