/*
 * Stores CFDI records in the CfdisPorPeriodo table, where each row is addressed by the pair
 * Periodo and UUID. Public methods take SQL text from a private query method and bind named
 * parameters through FactorySqlConnection. They run it on an ISqlConnectionDB, which calls back
 * once per row for reads. readCfdi and getParametersFrom are the two mappings between the Cfdi
 * entity and the table columns, one for reading and one for insert and update. Every public method
 * catches exceptions, writes them to the console and returns false, an empty list or null instead.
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
    public class SqlCfdiRepository:ICfdiRepository
    {
        /// <summary>
        /// Runs every command; either the injected connection or the factory's default.
        /// </summary>
        private ISqlConnectionDB connectionSql;
        /// <summary>
        /// Always created, because parameters are built through it even when a connection is
        /// injected.
        /// </summary>
        private FactorySqlConnection factoryConnection;
        public SqlCfdiRepository(ISqlConnectionDB connectionSql=null)
        {
            factoryConnection = new FactorySqlConnection();
            if (connectionSql == null)
            {
                connectionSql = factoryConnection.getConnection();
            }
            this.connectionSql = connectionSql;
        }

        /// <summary>
        /// True when a row with this UUID exists under this period; the same UUID stored under
        /// another period does not count.
        /// </summary>
        public bool exist(Cfdi cfdi,DateTime periodo)
        {
            bool exist = false;
            try
            {
                
               var sql = queryExist();
                var parameters = new List<IDataParameter>();
                parameters.Add(factoryConnection.getParameter("@Periodo", periodo));
                parameters.Add(factoryConnection.getParameter("@UUID", cfdi.UUID));
                // COUNT(*) returns one row, so exist is set once; a failure leaves it false.
                connectionSql.query(sql, (dataReader) =>
                {
                    int count = dataReader.parseToInt("Count");
                    exist =  count > 0;
                },parameters);
            }catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
            return exist;
        }
        /// <summary>
        /// Returns all CFDIs of one period in whatever order the database yields, since the query
        /// has no ORDER BY; on failure, rows read before the error are kept.
        /// </summary>
        public IEnumerable<Cfdi> GetCfdis(DateTime periodo)
        {
            List<Cfdi> cfdis = new List<Cfdi>();
            try
            {
                var sql = queryGetCfdis();
                var parameters = new List<IDataParameter>();
                parameters.Add(factoryConnection.getParameter("@Periodo", periodo));
                connectionSql.query(sql,(dataReader)=> {
                    var cfdi = new Cfdi();
                    readCfdi(cfdi,dataReader);
                    cfdis.Add(cfdi);
                    } , parameters);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return cfdis;             
        }
        /// <summary>
        /// Returns null when no row matches or on failure. If several rows matched, each callback
        /// replaces cfdi, so the last row read wins.
        /// </summary>
        public Cfdi GetCfdi(string uuid, DateTime periodo)
        {
            Cfdi cfdi = null;
            try
            {
                var sql = queryGetCfdi();
                var parameters = new List<IDataParameter>();
                parameters.Add(factoryConnection.getParameter("@UUID", uuid));
                parameters.Add(factoryConnection.getParameter("@Periodo", periodo));
                connectionSql.query(sql, (dataReader) => {
                    cfdi = new Cfdi();
                    readCfdi(cfdi, dataReader);
                }, parameters);
            }catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
            return cfdi;
        }
        /// <summary>
        /// Plain INSERT with no existence check; exist can be used beforehand to choose between
        /// save and update. Returns false on zero affected rows or on any exception.
        /// </summary>
        public bool save(Cfdi cfdi, DateTime periodo)
        {
            bool result = false;
            try
            {
                var sql = querySave();
                var parameters = getParametersFrom(cfdi,periodo);
                var rowsAffected = connectionSql.nonQuery(sql, parameters);
                result =  rowsAffected > 0;
            }catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
            return result;
        }
        /// <summary>
        /// Rewrites every column except the key pair, and returns false when no row has this
        /// Periodo and UUID, because then zero rows are affected.
        /// </summary>
        public bool update(Cfdi cfdi, DateTime periodo)
        {
            bool result = false;
            try
            {
                var sql = queryUpdate();
                var parameters = getParametersFrom(cfdi, periodo);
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
        /// Only cfdi.UUID is used; every other field of the entity is ignored.
        /// </summary>
        public bool delete(Cfdi cfdi, DateTime periodo)
        {
            bool result = false;
            try
            {
                var sql = queryDelete();
                var parameters = new List<IDataParameter>();               
                parameters.Add(factoryConnection.getParameter("@Periodo", periodo));
                parameters.Add(factoryConnection.getParameter("@UUID", cfdi.UUID));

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
        /// The read queries use SELECT *, so these names must match the actual column names of
        /// CfdisPorPeriodo. Fecha is read as a date, Total and Iva as floats, and the other
        /// date-like fields as strings.
        /// </summary>
        private void readCfdi(Cfdi cfdi, IDataReader dataReader)
        {
            cfdi.UUID = dataReader.parseToString("UUID");
            cfdi.RfcReceptor = dataReader.parseToString("RfcReceptor");
            cfdi.RfcEmisor = dataReader.parseToString("RfcEmisor");
            cfdi.Fecha = dataReader.parseToDate("Fecha");
            cfdi.Total = dataReader.parseToFloat("Total");
            cfdi.ContentXml = dataReader.parseToString("ContentXml");
            cfdi.Folio = dataReader.parseToString("Folio");            
            cfdi.LugarExpedicion = dataReader.parseToString("LugarExpedicion");
            cfdi.FechaCertificacion = dataReader.parseToString("FechaCertificacion");
            cfdi.FechaExpedicion = dataReader.parseToString("FechaExpedicion");
            cfdi.TipoComprobante = dataReader.parseToString("TipoComprobante");
            cfdi.Descripcion = dataReader.parseToString("Descripcion");
            cfdi.NombreEmisor = dataReader.parseToString("NombreEmisor");
            cfdi.NombreReceptor = dataReader.parseToString("NombreReceptor");
            cfdi.Iva = dataReader.parseToFloat("Iva");
        }
        /// <summary>
        /// One list serves both querySave and queryUpdate: the insert uses all sixteen
        /// placeholders, while the update uses Periodo and UUID in its WHERE clause and the other
        /// fourteen in SET.
        /// </summary>
        private List<IDataParameter> getParametersFrom(Cfdi cfdi, DateTime periodo)
        {
            var parameters = new List<IDataParameter>();
            parameters.Add(factoryConnection.getParameter("@Periodo", periodo));
            parameters.Add(factoryConnection.getParameter("@UUID", cfdi.UUID));
            parameters.Add(factoryConnection.getParameter("@RfcReceptor", cfdi.RfcReceptor));
            parameters.Add(factoryConnection.getParameter("@RfcEmisor", cfdi.RfcEmisor));
            parameters.Add(factoryConnection.getParameter("@Fecha", cfdi.Fecha));
            parameters.Add(factoryConnection.getParameter("@Total", cfdi.Total));
            parameters.Add(factoryConnection.getParameter("@ContentXml", cfdi.ContentXml));
            parameters.Add(factoryConnection.getParameter("@Folio", cfdi.Folio));            
            parameters.Add(factoryConnection.getParameter("@LugarExpedicion", cfdi.LugarExpedicion));
            parameters.Add(factoryConnection.getParameter("@FechaCertificacion", cfdi.FechaCertificacion));
            parameters.Add(factoryConnection.getParameter("@FechaExpedicion", cfdi.FechaExpedicion));
            parameters.Add(factoryConnection.getParameter("@TipoComprobante", cfdi.TipoComprobante));
            parameters.Add(factoryConnection.getParameter("@Descripcion", cfdi.Descripcion));
            parameters.Add(factoryConnection.getParameter("@NombreEmisor", cfdi.NombreEmisor));
            parameters.Add(factoryConnection.getParameter("@NombreReceptor", cfdi.NombreReceptor));
            parameters.Add(factoryConnection.getParameter("@Iva", cfdi.Iva));
            return parameters;
        }
        private string querySave()
        {
            var tabla = "CfdisPorPeriodo";
            var sql = "";
            sql += $"INSERT INTO {tabla} (Periodo, UUID, RfcReceptor, RfcEmisor, Fecha, Total, ContentXml, Folio, LugarExpedicion, FechaCertificacion, FechaExpedicion, TipoComprobante, Descripcion, NombreEmisor, NombreReceptor, Iva) ";
            sql += $"VALUES(@Periodo, @UUID, @RfcReceptor, @RfcEmisor, @Fecha, @Total, @ContentXml, @Folio, @LugarExpedicion, @FechaCertificacion, @FechaExpedicion, @TipoComprobante, @Descripcion, @NombreEmisor, @NombreReceptor, @Iva)";
            return sql;
        }
        private string queryUpdate()
        {
            var tabla = "CfdisPorPeriodo";
            var sql = "";
            // Periodo and UUID are not in SET, so an update can never move a record to another
            // period or change its UUID.
            sql += $"UPDATE {tabla} SET RfcReceptor=@RfcReceptor, RfcEmisor=@RfcEmisor, Fecha=@Fecha, Total=@Total, ContentXml=@ContentXml, Folio=@Folio, LugarExpedicion=@LugarExpedicion, FechaCertificacion=@FechaCertificacion, FechaExpedicion=@FechaExpedicion, TipoComprobante=@TipoComprobante, Descripcion=@Descripcion, NombreEmisor=@NombreEmisor, NombreReceptor=@NombreReceptor, Iva=@Iva ";
            sql += $"WHERE Periodo=@Periodo AND UUID=@UUID";
            return sql;
        }
        private string queryExist()
        {
            var tabla = "CfdisPorPeriodo";
            // The alias Count is the column name that exist reads.
            var sql = $"SELECT COUNT(*) AS Count FROM {tabla} WHERE Periodo=@Periodo AND UUID=@UUID";
            return sql;
        }
        private string queryGetCfdis()
        {
            var tabla = "CfdisPorPeriodo";
            // SELECT*FROM parses without spaces in T-SQL; the result columns are whatever the
            // table holds, read by name in readCfdi.
            var sql = $"SELECT*FROM {tabla} WHERE Periodo=@Periodo";
            return sql;
        }
        private string queryGetCfdi()
        {
            var tabla = "CfdisPorPeriodo";
            var sql = $"SELECT*FROM {tabla} WHERE UUID=@UUID AND Periodo=@Periodo";
            return sql;
        }
        private string queryDelete()
        {
            var tabla = "CfdisPorPeriodo";
            var sql = $"DELETE FROM {tabla} WHERE Periodo=@Periodo AND UUID=@UUID";
            return sql;
        }


        
    }
}
