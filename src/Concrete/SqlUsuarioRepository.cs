/*
 * Checks a user name and password against the usuarios table. The plain password is not sent:
 * getPassword appends a fixed salt to its UTF-8 bytes, hashes the result with SHA-256 and
 * Base64-encodes it. The query then counts rows whose nombre and stored password both match. A
 * count above zero means valid; errors are printed and treated as invalid.
 */
using Model.Abstract;
using Model.Entities;
using Model.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Text;

namespace Model.Concrete
{
    public class SqlUsuarioRepository : IUsuarioRepository
    {
        #region Attributes
        private ISqlConnectionDB sqlConnection;
        private FactorySqlConnection factoryConnection;
        #endregion Attributes

        #region Constructor
        public SqlUsuarioRepository(ISqlConnectionDB sqlConnection = null)
        {
            this.factoryConnection = new FactorySqlConnection();
            if(sqlConnection == null)
            {
                sqlConnection = factoryConnection.getConnection();
            }
            this.sqlConnection = sqlConnection;
        }

        #endregion Constructor

        #region IUsuarioRepository Interface
        /// <summary>
        /// A null password makes GetBytes throw inside the try block, so the method returns false
        /// instead of failing.
        /// </summary>
        public bool isValid(Usuario usuario)
        {
            string query = queryIsValid();
            bool isValid = false;
            try
            {
                List<IDataParameter> parameters = new List<IDataParameter>();
                string password = getPassword(usuario.Password);
                parameters.Add(factoryConnection.getParameter("@username", usuario.UserName));
                parameters.Add(factoryConnection.getParameter("@password", password));
                sqlConnection.query(query, delegate (IDataReader dataReader)
                {
                    // Reads the value aliased COUNT in queryIsValid, with 0 as the fallback.
                    int count = dataReader.parseToInt("COUNT", 0);
                    isValid = count > 0;
                }, parameters);
            }catch(Exception exc)
            {
                Console.WriteLine(exc);
            }
            return isValid;
        }
        #endregion IUsuarioRepository Interface

        #region Helper Methods
        private string queryIsValid()
        {
            string table = "usuarios";
            string query = "SELECT COUNT(*) AS COUNT FROM "+table+" WHERE nombre=@username AND password=@password";
            return query;
        }

        private string getPassword(string password)
        {
            // Stored passwords must have been made with the same salt, encoding and order, or
            // nothing will match. A 32-byte SHA-256 digest always gives a 44-character Base64
            // string.
            string passString = Convert.ToBase64String(ComputeHash(Encoding.UTF8.GetBytes(password), Encoding.UTF8.GetBytes("PASSWORD_SALT_PLACEHOLDER")));
            return passString;
        }

        private byte[] ComputeHash(byte[] data, byte[] salt)
        {
            SHA256Managed s = new SHA256Managed();
            // Data bytes come first, then salt. For a 3-byte password and an s-byte salt, the
            // buffer holds 3+s bytes, with the salt starting at index 3.
            byte[] dataSalt = new byte[data.Length + salt.Length];
            Array.Copy(data, dataSalt, data.Length);
            Array.Copy(salt, 0, dataSalt, data.Length, salt.Length);
            return s.ComputeHash(dataSalt);
        }
        #endregion Helper Methods
    }
}
