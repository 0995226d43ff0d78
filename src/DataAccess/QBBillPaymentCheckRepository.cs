/*
 * Reads bill payment checks whose transaction dates fall in a range from QuickBooks through QBFC
 * and turns each one into a QBBillPaymentCheck. getBy calls executeQuery, which opens the session,
 * appends one query to the session's request set, sends it and stores the returned list in a
 * field. getBy then walks that field by index, and getAtIndex hands each record to
 * QBReadBillPaymentCheck. Each query replaces the stored list, so Count and getAtIndex always
 * reflect the latest call.
 */
using Interop.QBFC13;
using Model.Abstract;
using Model.Entities;
using System;
using System.Collections.Generic;

namespace Model.DataAccess
{
    public class QBBillPaymentCheckRepository : IQBBillPaymentCheckRepository
    {
        IBillPaymentCheckQuery paymentCheckQuery;
        /// <summary>
        /// Result list of the latest successful query; it is null before any query and after a
        /// failed one.
        /// </summary>
        IBillPaymentCheckRetList paymentCheckRetList;
        SessionQB sessionQB;

        public QBBillPaymentCheckRepository()
        {
            this.sessionQB = new SessionQB();
        }

        /// <summary>
        /// Returns an empty list when the response is missing or its status code is not zero;
        /// exceptions from the query reach the caller.
        /// </summary>
        public IEnumerable<QBBillPaymentCheck> getBy(DateTime from, DateTime to)
        {
            executeQuery(from, to);
            List<QBBillPaymentCheck> bills = new List<QBBillPaymentCheck>();
            for (int i = 0; i < Count(); i++)
            {
                bills.Add(getAtIndex(i));
            }
            return bills;
        }

        private void executeQuery(DateTime from, DateTime to)
        {
            // Cleared first so that a failed query cannot leave the previous results visible to
            // Count and getAtIndex.
            this.paymentCheckRetList = null;
            try
            {
                this.sessionQB.initSession();

                IMsgSetRequest requestMsgSet = sessionQB.RespuestaMsgSet;
                // requestMsgSet and RespuestaMsgSet are the same object, so the query appended
                // here is the one DoRequests sends.
                this.paymentCheckQuery = sessionQB.RespuestaMsgSet.AppendBillPaymentCheckQueryRq();

                this.paymentCheckQuery.IncludeLineItems.SetValue(true);
                this.paymentCheckQuery.metaData.SetValue(ENmetaData.mdMetaDataAndResponseData);
                // Both ends of the range go into the transaction date filter, so only checks dated
                // from 'from' through 'to' come back.
                this.paymentCheckQuery.ORTxnQuery.TxnFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.FromTxnDate.SetValue(from);
                this.paymentCheckQuery.ORTxnQuery.TxnFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.ToTxnDate.SetValue(to);

                IMsgSetResponse responseMsgSet = this.sessionQB.SessionManager.DoRequests(requestMsgSet);

                if (responseMsgSet.ResponseList.Count > 0)
                {
                    // Only one request was appended, so only the first response is read.
                    IResponse item = responseMsgSet.ResponseList.GetAt(0);
                    string message = item.StatusMessage;
                    Console.WriteLine(message);

                    int code = item.StatusCode;
                    // A status code of zero is the only case that keeps results; any other code
                    // leaves the list null and getBy returns an empty list.
                    if (code == 0)
                    {
                        this.paymentCheckRetList = (IBillPaymentCheckRetList)item.Detail;
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                // The exception is logged and then rethrown with its stack trace intact.
                throw;
            }
            finally
            {
                // In finally, so the session is closed whether the request succeeds or throws.
                sessionQB.closeQB();
            }
        }

        private QBBillPaymentCheck getAtIndex(int index)
        {
            IBillPaymentCheckRet paymentCheckRet = paymentCheckRetList.GetAt(index);
            QBBillPaymentCheck bill = QBReadBillPaymentCheck.readFromBillPaymentCheckRet(paymentCheckRet);
            return bill;
        }

        public int Count()
        {
            return (this.paymentCheckRetList != null) ? this.paymentCheckRetList.Count : 0;
        }
    }
}
