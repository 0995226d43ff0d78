/*
 * Reads QuickBooks received payments dated within a range and converts each one through
 * QBReadReceivePayment. getBy first runs executeQuery, which fills the receivePaymentRetList field
 * from one request, then walks that list by index. Count and getAtIndex depend on that field, so
 * they see whatever the last query left. A failed status leaves the field null, and getBy then
 * returns an empty list.
 */
using Interop.QBFC13;
using Model.Abstract;
using Model.Entities;
using System;
using System.Collections.Generic;

namespace Model.DataAccess
{
    public class QBReceivePaymentRepository : IQBReceivePaymentRepository
    {
        private IReceivePaymentQuery receivePaymentQuery;
        private IReceivePaymentRetList receivePaymentRetList;
        private SessionQB sessionQB;
        public QBReceivePaymentRepository()
        {
            sessionQB = new SessionQB();

        }

        public IEnumerable<QBReceivePayment> getBy(DateTime from, DateTime to)
        {
            executeQuery(from, to);
            List<QBReceivePayment> receivePayments = new List<QBReceivePayment>();
            for (int i = 0; i < Count(); i++)
            {
                receivePayments.Add(getAtIndex(i));
            }
            return receivePayments;
        }

        private void executeQuery(DateTime from, DateTime to)
        {
            // Cleared first so that a failed or empty response never leaves the previous query's
            // results in place.
            receivePaymentRetList = null;
            try
            {
                sessionQB.initSession();
                IMsgSetRequest msgSetRequest = sessionQB.RespuestaMsgSet;
                receivePaymentQuery = sessionQB.RespuestaMsgSet.AppendReceivePaymentQueryRq();
                // Asks for line items and metadata alongside the payments, filtered on transaction
                // date between from and to.
                receivePaymentQuery.IncludeLineItems.SetValue(true);
                receivePaymentQuery.metaData.SetValue(ENmetaData.mdMetaDataAndResponseData);
                receivePaymentQuery.ORTxnQuery.TxnFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.FromTxnDate.SetValue(from);
                receivePaymentQuery.ORTxnQuery.TxnFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.ToTxnDate.SetValue(to);
                IMsgSetResponse msgSetResponse = sessionQB.SessionManager.DoRequests(msgSetRequest);
                if (msgSetResponse.ResponseList.Count > 0)
                {
                    IResponse response = msgSetResponse.ResponseList.GetAt(0);
                    string responseStatus = response.StatusMessage;
                    System.Console.WriteLine(responseStatus);
                    if ((response.StatusCode) == 0)
                        receivePaymentRetList = (IReceivePaymentRetList)response.Detail;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.ToString());
                // Exceptions are logged and rethrown, and the finally block closes the session in
                // both cases.
                throw;
            }
            finally
            {
                sessionQB.closeQB();
            }
        }
        private QBReceivePayment getAtIndex(int index)
        {
            // Requires executeQuery to have set the list; the index must be below Count().
            IReceivePaymentRet receivePaymentRet = receivePaymentRetList.GetAt(index);
            QBReceivePayment qBReceivePayment = QBReadReceivePayment.readFromReceivePaymentRet(receivePaymentRet);
            return qBReceivePayment;
        }

        public int Count()
        {
            // Returns 0 before any query or after a query that produced no list.
            int count = receivePaymentRetList?.Count ?? 0;
            return count;
        }
    }
}
