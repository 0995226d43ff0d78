/*
 * The other half of SqlQBReceivePaymentRepository: reads the received payments stored in the
 * ReceivePayment table whose TxnDate lies within a date range.
 */
using Model.Abstract;
using Model.Entities;
using Model.Helpers;
using System;
using System.Collections.Generic;
using System.Data;

namespace Model.Concrete
{
    public partial class SqlQBReceivePaymentRepository
    {
        /// <summary>
        /// Connection that getBy runs its query on, either passed in or taken from the factory.
        /// </summary>
        private ISqlConnectionDB sqlConnection;
        private FactorySqlConnection factoryConnection;

        /// <summary>
        /// A null argument, the default, takes a connection from FactorySqlConnection, so the
        /// parameterless form used by the tests works.
        /// </summary>
        public SqlQBReceivePaymentRepository(ISqlConnectionDB sqlConnection = null)
        {
            // Kept as a field because getBy also needs it to build its parameters.
            this.factoryConnection = new FactorySqlConnection();
            if (sqlConnection == null)
            {
                sqlConnection = factoryConnection.getConnection();
            }
            this.sqlConnection = sqlConnection;
        }

        /// <summary>
        /// Returns payments with TxnDate from one bound to the other, both included by BETWEEN,
        /// oldest first; no match gives an empty list. With March 1 to the month's end, a 31 March
        /// payment is listed and a 28 February one is not.
        /// </summary>
        public IEnumerable<QBReceivePayment> getBy(DateTime from, DateTime to)
        {
            var pagos = new List<QBReceivePayment>();
            var parameters = new List<IDataParameter>();
            // These names have to match the @From and @To placeholders in queryGetBy.
            parameters.Add(factoryConnection.getParameter("@From", from));
            parameters.Add(factoryConnection.getParameter("@To", to));
            // The callback fills and adds one QBReceivePayment per row the reader yields.
            sqlConnection.query(queryGetBy(), (dataReader) =>
            {
                var pago = new QBReceivePayment();
                readPago(pago, dataReader);
                pagos.Add(pago);
            }, parameters);
            return pagos;
        }

        /// <summary>
        /// Reads every field by column name, so SELECT * works as long as the ReceivePayment table
        /// keeps these column names.
        /// </summary>
        private void readPago(QBReceivePayment pago, IDataReader dataReader)
        {
            pago.TxnID = dataReader.parseToString("TxnID");
            pago.TxnNumber = dataReader.parseToInt("TxnNumber");
            pago.DepositToAccountRefId = dataReader.parseToString("DepositToAccountRefId");
            pago.TotalAmount = dataReader.parseToFloatOrNull("TotalAmount");
            pago.ExchangeRate = dataReader.parseToFloatOrNull("ExchangeRate");
            pago.Memo = dataReader.parseToString("Memo");
            pago.RefNumber = dataReader.parseToString("RefNumber");
            pago.TxnDate = dataReader.parseToDate("TxnDate");
            pago.CurrencyRef = dataReader.parseToString("CurrencyRef");
            pago.ARAccountRefId = dataReader.parseToString("ARAccountRefId");
            pago.ARAccountRefFullName = dataReader.parseToString("ARAccountRefFullName");
            pago.CustomerRefId = dataReader.parseToString("CustomerRefId");
            pago.CustomerRefFullName = dataReader.parseToString("CustomerRefFullName");
        }

        private string queryGetBy()
        {
            var sql = "SELECT * FROM ReceivePayment WHERE TxnDate BETWEEN @From AND @To ORDER BY TxnDate ASC";
            return sql;
        }
    }
}
