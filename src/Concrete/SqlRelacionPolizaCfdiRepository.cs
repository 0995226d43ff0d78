/*
 * Links accounting entries (by TxnId) to CFDI documents (by UUID) for a period in the
 * CfdisRelacionados table. Both the lookup and the insert pass the period through the same
 * startMonth call, so saving and finding compare the same derived date. After the relation rows
 * are read, each one is completed with its Cfdi from SqlCfdiRepository, one extra lookup per
 * relation.
 */
using Model.Abstract;
using Model.Entities;
using Model.Helpers;
using System;
using System.Collections.Generic;
using System.Data;

namespace Model.Concrete
{
    public class SqlRelacionPolizaCfdiRepository : IRelacionPolizaCfdiRepository
    {
        #region Attributes
        private ISqlConnectionDB sqlConnection;
        private FactorySqlConnection factoryConnection;
        #endregion Attributes

        #region Constructor
        public SqlRelacionPolizaCfdiRepository(ISqlConnectionDB sqlConnection = null)
        {
            this.factoryConnection = new FactorySqlConnection();
            if(sqlConnection == null)
            {
                sqlConnection = factoryConnection.getConnection();
            }
            this.sqlConnection = sqlConnection;
        }
        #endregion Constructor

        #region IRelacionPolizaCfdiRepository Members

        /// <summary>
        /// Returns an empty list when no relation exists for the TxnId and period.
        /// </summary>
        public IEnumerable<RelacionPolizaCfdi> getCfdisRelacionadosBy(RegistroPoliza poliza, DateTime periodo)
        {
            var relaciones = new List<RelacionPolizaCfdi>();
            string query = queryGetCfdis();
            List<IDataParameter> parameters = new List<IDataParameter>();
            parameters.Add(factoryConnection.getParameter("TxnId", poliza.TxnId));
            parameters.Add(factoryConnection.getParameter("Periodo", periodo.startMonth()));
            sqlConnection.query(query, delegate(IDataReader dataReader) { 
                var relacion = new RelacionPolizaCfdi();
                relacion.TxnId = dataReader.parseToString("TxnId");
                relacion.UUID = dataReader.parseToString("UUID");
                relacion.Periodo = dataReader.parseToDate("Periodo");
                relaciones.Add(relacion);
            }, parameters);
            // Runs after the reader has finished. Each Cfdi is loaded by a separate query through
            // a new SqlCfdiRepository created for that relation.
            relaciones.ForEach(r => r.Cfdi = getCfdiFrom(r));
            return relaciones;
        }

        /// <summary>
        /// Inserts one relation and returns true when at least one row was written. Exceptions are
        /// not caught.
        /// </summary>
        public bool save(RegistroPoliza poliza, Cfdi cfdiARelacionar, DateTime periodo)
        {
            bool saved = false;
            List<IDataParameter> parameters = new List<IDataParameter>();
            parameters.Add(factoryConnection.getParameter("TxnId", poliza.TxnId));
            parameters.Add(factoryConnection.getParameter("Periodo", periodo.startMonth()));
            parameters.Add(factoryConnection.getParameter("UUID", cfdiARelacionar.UUID));
            string query = querySave();
            int rows = sqlConnection.nonQuery(query, parameters);
            saved = rows > 0;
            return saved;
        }
        #endregion IRelacionPolizaCfdiRepository Members

        #region Helpers Methods
        private Cfdi getCfdiFrom(RelacionPolizaCfdi relacion)
        {
            var cfdiRepository = new SqlCfdiRepository(null);
            return cfdiRepository.GetCfdi(relacion.UUID, relacion.Periodo);
        }

        private string queryGetCfdis()
        {
            string table = "CfdisRelacionados";
            // Filters on both period and TxnId, so the same entry in another period is not
            // returned.
            string query = "SELECT*FROM "+table+" WHERE Periodo=@Periodo AND TxnId=@TxnId";
            return query;
        }

        private string querySave()
        {
            string table = "CfdisRelacionados";
            string query = "INSERT INTO "+table+"(TxnId, UUID, Periodo) VALUES(@TxnId, @UUID, @Periodo)";
            return query;
        }
        #endregion Helpers Methods
    }
}
