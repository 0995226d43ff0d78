/*
 * Keeps company records in the Compania table: getEmpresas reads all rows, and save, update and
 * delete each run one statement keyed by rfc. Every write builds the same seven parameters from an
 * Empresa through getParameters and sends them on the shared connection. readEmpresa maps each row
 * back onto an Empresa. Writes report success whenever the statement runs without throwing, not by
 * affected rows. Any exception is printed to the console and yields false.
 */
using Model.Abstract;
using Model.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using Model.Helpers;

namespace Model.Concrete
{
    public class SqlEmpresaRepository : IEmpresaRepository
    {
        #region Attributes
        private ISqlConnectionDB sqlConnection;
        private FactorySqlConnection factoryConnection;
        #endregion Attributes

        #region Constructor
        public SqlEmpresaRepository(ISqlConnectionDB sqlConnection = null)
        {
            this.factoryConnection = new FactorySqlConnection();
            if(sqlConnection == null)
            {
                sqlConnection = factoryConnection.getConnection();
            }
            this.sqlConnection = sqlConnection;
        }
        #endregion Constructor

        #region IEmpresa interface's members
        /// <summary>
        /// Reads every company with no filter; the parameter list is sent empty.
        /// </summary>
        public IEnumerable<Empresa> getEmpresas()
        {
            var empresas = new List<Empresa>();
            string query = queryGetEmpresas();
            List<IDataParameter> parameters = new List<IDataParameter>();
            sqlConnection.query(query, delegate(IDataReader dataReader) {
                var empresa = new Empresa();
                readEmpresa(dataReader, empresa);
                empresas.Add(empresa);
            }, parameters);
            return empresas;
        }

        /// <summary>
        /// true only means nothing threw; an insert that affects zero rows still counts as success.
        /// </summary>
        public bool save(Empresa empresa)
        {
            bool success = false;
            try
            {   
                string query = querySave();
                List<IDataParameter> parameters = getParameters(empresa);
                sqlConnection.nonQuery(query, parameters);
                success = true;
            }catch(Exception exc)
            {
                Console.WriteLine(exc);
            }
            return success;
        }

        /// <summary>
        /// Changes every column except rfc, which picks the row. An rfc that matches nothing still
        /// returns true.
        /// </summary>
        public bool update(Empresa empresa)
        {
            bool updated = false;
            try
            {
                string query = queryUpdate();
                List<IDataParameter> parameters = getParameters(empresa);
                sqlConnection.nonQuery(query, parameters);
                updated = true;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc);
            }
            return updated;
        }

        /// <summary>
        /// Sends all seven parameters, though the statement refers only to rfc.
        /// </summary>
        public bool delete(Empresa empresa)
        {
            bool deleted = false;
            try
            {
                string query = queryDelete();
                List<IDataParameter> parameters = getParameters(empresa);
                sqlConnection.nonQuery(query, parameters);
                deleted = true;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc);
            }
            return deleted;
        }

        #endregion IEmpresa interface's members

        #region Helper's methods
        /// <summary>
        /// Reads columns by name from the SELECT * result. File is filled from the uri column.
        /// </summary>
        private void readEmpresa(IDataReader dataReader, Empresa empresa)
        {
            empresa.Rfc = dataReader.parseToString("rfc");
            empresa.Nombre = dataReader.parseToString("nombre");
            empresa.Direccion = dataReader.parseToString("direccion");
            empresa.Logo = dataReader.parseToString("logo");
            empresa.File = dataReader.parseToString("uri");
            empresa.Banco = dataReader.parseToString("banco");
            empresa.Cuenta = dataReader.parseToString("cuenta");
        }

        /// <summary>
        /// One parameter set is shared by insert, update and delete. Adding a column means changing
        /// this list and each query together.
        /// </summary>
        private List<IDataParameter> getParameters(Empresa empresa)
        {
            var parameters = new List<IDataParameter>();
            parameters.Add(factoryConnection.getParameter("@Rfc", empresa.Rfc));
            parameters.Add(factoryConnection.getParameter("@Nombre", empresa.Nombre));
            parameters.Add(factoryConnection.getParameter("@Direccion", empresa.Direccion));
            parameters.Add(factoryConnection.getParameter("@Logo", empresa.Logo));
            parameters.Add(factoryConnection.getParameter("@Uri", empresa.File));
            parameters.Add(factoryConnection.getParameter("@Banco", empresa.Banco));
            parameters.Add(factoryConnection.getParameter("@Cuenta", empresa.Cuenta));
            return parameters;
        }

        private string querySave()
        {
            string table = "Compania";
            string query = "INSERT INTO "+table+"(rfc, nombre, direccion, logo, uri, banco, cuenta) VALUES (@rfc, @nombre, @direccion, @logo, @uri, @banco, @cuenta)";
            return query;
        }

        private string queryUpdate()
        {
            string table = "Compania";
            string query = "UPDATE "+table+" SET nombre=@nombre, direccion=@direccion, logo=@logo, uri=@uri, banco=@banco, cuenta=@cuenta WHERE rfc = @rfc";
            return query;
        }

        private string queryDelete()
        {
            string table = "Compania";
            string query = "DELETE FROM "+table+" WHERE rfc = @rfc";
            return query;
        }

        private string queryGetEmpresas()
        {
            string table = "Compania";
            // Column order does not matter, because readEmpresa looks each value up by name.
            string query = "SELECT*FROM "+table;
            return query;
        }
        #endregion Helper's methods
    }
}
