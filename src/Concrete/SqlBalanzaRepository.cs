/*
 * Reads and writes trial-balance rows in the Balanza table for one RFC and one period, where the
 * period is the pair of From and To dates taken from ParametrosBusqueda. Each public method gets
 * its SQL text from a private query method and binds the period and RFC as named parameters
 * through FactorySqlConnection. It then hands both to the ISqlConnectionDB, which runs the command
 * and calls back once per result row. Reads join Balanza with Cuentas and cuentasagrupadas on
 * ListID, filtering every table by the same RFC. Except in delete, failures are written to the
 * console and become false or an empty list.
 */
using Model.Abstract;
using Model.Entities;
using Model.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Model.Concrete
{
    public class SqlBalanzaRepository : IBalanzaRepository
    {
        /// <summary>
        /// Runs every command for this repository: either the connection passed to the constructor
        /// or the one the factory supplies.
        /// </summary>
        private ISqlConnectionDB connectionSql;
        /// <summary>
        /// Always created, even when a connection is injected, because every method builds its
        /// parameters through it.
        /// </summary>
        private FactorySqlConnection factoryConnection;
        /// <summary>
        /// The optional argument lets a caller share or substitute a connection; null falls back to
        /// the factory's connection.
        /// </summary>
        public SqlBalanzaRepository(ISqlConnectionDB connectionSql = null)
        {
            factoryConnection = new FactorySqlConnection();
            if (connectionSql == null)
            {
                connectionSql = factoryConnection.getConnection();
            }
            this.connectionSql = connectionSql;
        }
        /// <summary>
        /// Inserts one row for one account and period. Returns true when the insert reports at
        /// least one affected row, and false on zero rows or on any exception, which is only
        /// logged.
        /// </summary>
        public bool save(RegistroBalanza itemBalanza, ParametrosBusqueda parametrosBusqueda)
        {
            bool result = false;
            try
            {
                var sql = querySave();
                // The item supplies ListID and the amounts, and the search parameters supply the
                // period bounds and RFC, so the same RegistroBalanza can be stored under different
                // periods.
                var parameters = getParametersFrom(itemBalanza, parametrosBusqueda);

                var rowsAffected = connectionSql.nonQuery(sql, parameters);
                result = rowsAffected > 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return result;
        }
        /// <summary>
        /// True when the join query counts at least one row for the period and RFC; false on zero
        /// or on any exception.
        /// </summary>
        public bool exist(ParametrosBusqueda parametrosBusqueda)
        {
            bool result = false;
            var sql = queryExist();
            // The same starDay helper is applied to both bounds, once as an extension call and
            // once as a static call, so both dates are prepared the same way before being compared
            // with finicial and ffinal.
            var fechaInicial = parametrosBusqueda.From.starDay();
            var fechaFinal = MyHelpers.starDay(parametrosBusqueda.To);
            try
            {
                var parameters = new List<IDataParameter>();

                parameters.Add(factoryConnection.getParameter("@FechaInicial", fechaInicial));
                parameters.Add(factoryConnection.getParameter("@FechaFinal", fechaFinal));
                // A null RFC is sent as an empty string here, while getBy and delete pass Rfc
                // unchanged.
                parameters.Add(factoryConnection.getParameter("@Rfc",parametrosBusqueda.Rfc??""));

                // COUNT(*) returns exactly one row, so the callback runs once and sets result from
                // that count.
                connectionSql.query(sql,(dataReader)=> {
                    var count = dataReader.parseToInt("COUNT");
                    result =count >= 1;
                },parameters);                
            }catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
            return result;
        }
        /// <summary>
        /// Returns the rows ordered by account; if an exception occurs midway, rows already added
        /// are still returned, possibly none.
        /// </summary>
        public List<RegistroBalanza> getBy(ParametrosBusqueda parametrosBusqueda)
        {
            var balanza = new List<RegistroBalanza>();
            try
            {                
                var sql = queryGetAll();
                var fechaInicial = parametrosBusqueda.From.starDay();
                var fechaFinal = MyHelpers.starDay(parametrosBusqueda.To);
                
                var parameters = new List<IDataParameter>();

                parameters.Add(factoryConnection.getParameter("@FechaInicial", fechaInicial));
                parameters.Add(factoryConnection.getParameter("@FechaFinal", fechaFinal));
                parameters.Add(factoryConnection.getParameter("@Rfc", parametrosBusqueda.Rfc));

                connectionSql.query(sql, (dataReader) =>
                {
                    var item = new RegistroBalanza();
                    readItem(item, dataReader);
                    balanza.Add(item);
                }, parameters);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return balanza;
        }
        /// <summary>
        /// Removes every Balanza row for the period and RFC and returns false when none matched. It
        /// has no try/catch, so database errors reach the caller.
        /// </summary>
        public bool delete(ParametrosBusqueda parametrosBusqueda)
        {
            bool result = false;
          
            var sql = queryDelete();
            var parameters = new List<IDataParameter>();

            parameters.Add(factoryConnection.getParameter("@FechaInicial", parametrosBusqueda.From.starDay()));
            parameters.Add(factoryConnection.getParameter("@FechaFinal", parametrosBusqueda.To.starDay()));
            parameters.Add(factoryConnection.getParameter("@Rfc", parametrosBusqueda.Rfc));
            var rowsAffected = connectionSql.nonQuery(sql, parameters);
            result = rowsAffected > 0;
            return result;
        }
        /// <summary>
        /// The names read here are the aliases set in queryGetAll (for example Cuentas.nombre AS
        /// Nombre, Cuentas.nivel AS Nivel), so renaming an alias there needs the same change here.
        /// </summary>
        private void readItem(RegistroBalanza item, IDataReader dataReader)
        {
            item.ListID = dataReader.parseToString("ListID");
            item.Account = dataReader.parseToString("Account");
            item.FullName = dataReader.parseToString("Nombre");
            item.Inicial = dataReader.parseToString("Inicial");
            item.Debito = dataReader.parseToString("Debito");
            item.Credito = dataReader.parseToString("Credito");
            item.Final = dataReader.parseToString("Final");
            item.Level = dataReader.parseToString("Nivel");
            item.Naturaleza = dataReader.parseToString("Naturaleza");
            item.CuentaSat = dataReader.parseToString("CuentaSat");
        }
        /// <summary>
        /// The parameter names must match the placeholders in querySave; all eight are used by the
        /// insert.
        /// </summary>
        private List<IDataParameter> getParametersFrom(RegistroBalanza itemBalanza, ParametrosBusqueda parametros)
        {
            var parameters = new List<IDataParameter>();
            parameters.Add(factoryConnection.getParameter("@ListID", itemBalanza.ListID));
            parameters.Add(factoryConnection.getParameter("@Inicial", itemBalanza.Inicial));
            parameters.Add(factoryConnection.getParameter("@Debito", itemBalanza.Debito));
            parameters.Add(factoryConnection.getParameter("@Credito", itemBalanza.Credito));
            parameters.Add(factoryConnection.getParameter("@Final", itemBalanza.Final));            
            parameters.Add(factoryConnection.getParameter("@FechaInicial", parametros.From.starDay()));
            parameters.Add(factoryConnection.getParameter("@FechaFinal", parametros.To.starDay()));
            parameters.Add(factoryConnection.getParameter("@Rfc", parametros.Rfc));
            return parameters;

        }
        /// <summary>
        /// Joins through the WHERE clause, so a Balanza row appears only if its ListID also exists
        /// in Cuentas and in cuentasagrupadas under the same RFC; accounts without a grouping row
        /// are left out.
        /// </summary>
        private string queryGetAll()
        {
            var sql = "";
            var select = "Cuentas.ListID AS ListID, Cuentas.account AS Account, Cuentas.nombre AS Nombre, Balanza.inicial as Inicial, Balanza.debito AS Debito, Balanza.credito AS Credito, Balanza.final AS Final, Cuentas.nivel AS Nivel, Cuentas.naturaleza AS Naturaleza, cuentasagrupadas.cuentaSat as CuentaSat"; 
            var tablas = $"Cuentas, Balanza, cuentasagrupadas";
            sql += $"SELECT {select} FROM {tablas} ";
            // Both bounds are compared by equality, so a period is found only when queried with
            // exactly the dates it was saved with.
            sql += $"WHERE Cuentas.ListID = Balanza.ListID AND cuentasagrupadas.listid = cuentas.listid AND Balanza.finicial = @FechaInicial AND Balanza.ffinal = @FechaFinal ";
            sql += "AND Balanza.rfc = @Rfc and Cuentas.rfc = @Rfc AND cuentasagrupadas.rfc = @Rfc ORDER BY Cuentas.account ASC";

            return sql;
        }
        /// <summary>
        /// Uses the same joins and filters as queryGetAll, so exist is true exactly when getBy
        /// would return at least one row.
        /// </summary>
        private string queryExist()
        {
            var sql = "";
            var select = "COUNT(*) AS COUNT";
            var tabla = $"Cuentas, Balanza, cuentasagrupadas";
            sql += $"SELECT {select} FROM {tabla} WHERE ";
            sql += $"Cuentas.ListID = Balanza.ListID AND cuentasagrupadas.listid = cuentas.listid ";
            sql += $"AND Balanza.finicial = @FechaInicial AND Balanza.ffinal = @FechaFinal ";
            sql += $"AND Balanza.rfc = @Rfc AND Cuentas.rfc =@Rfc AND cuentasagrupadas.rfc = @Rfc ";
            return sql;
        }
        private string querySave()
        {
            var sql = "";
            sql += $"INSERT INTO Balanza (ListID, inicial, debito, credito, final, finicial, ffinal, rfc) ";
            sql += $"VALUES(@ListID, @Inicial, @Debito, @Credito, @Final, @FechaInicial, @FechaFinal, @Rfc)";
            return sql;
        }
        private string queryDelete()
        {
            var sql = "";
            // Filters on Balanza columns only, so the delete needs no join.
            sql += $"DELETE FROM Balanza WHERE finicial = @FechaInicial AND ffinal = @FechaFinal AND rfc = @Rfc ";
            return sql;
        }
    }
}
