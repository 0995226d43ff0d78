/*
 * Fetches bills dated within a range from QuickBooks through QBFC and maps each one to a QBBill
 * with QBReadBill. getBills runs executeQuery, which sends a single bill query that asks for line
 * items and linked transactions, and stores the returned list in a field. getBills then copies the
 * list out by index. Because that field is replaced on every query, Count and getAtIndex only
 * describe the most recent call.
 */
using Interop.QBFC13;
using Model.Entities;
using System;
using System.Collections.Generic;

namespace Model.DataAccess
{
    public class QBBillRepository
    {
        IBillQuery billQuery;
        /// <summary>
        /// Holds the latest successful result; it stays null when the query fails or returns a
        /// non-zero status.
        /// </summary>
        IBillRetList billRetList;
        SessionQB sessionQB;

        public QBBillRepository()
        {
            this.sessionQB = new SessionQB();
        }

        /// <summary>
        /// Yields an empty list when no bills match or the status is not zero; exceptions from the
        /// query propagate.
        /// </summary>
        public List<QBBill> getBills(DateTime from, DateTime to)
        {
            executeQuery(from, to);
            List<QBBill> bills = new List<QBBill>();
            for (int i = 0; i < Count(); i++)
            {
                bills.Add(getAtIndex(i));
            }
            return bills;
        }

        private void executeQuery(DateTime from, DateTime to)
        {
            // Reset before querying so that a failure does not leave old bills readable.
            this.billRetList = null;
            try
            {
                this.sessionQB.initSession();

                IMsgSetRequest requestMsgSet = sessionQB.RespuestaMsgSet;
                this.billQuery = sessionQB.RespuestaMsgSet.AppendBillQueryRq();

                this.billQuery.IncludeLineItems.SetValue(true);
                // Asks for linked transactions as well, so each returned bill carries the
                // transactions tied to it.
                this.billQuery.IncludeLinkedTxns.SetValue(true);
                this.billQuery.metaData.SetValue(ENmetaData.mdMetaDataAndResponseData);
                // The date range goes through BillFilter here, not through the TxnFilter path used
                // by the check queries.
                this.billQuery.ORBillQuery.BillFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.FromTxnDate.SetValue(from);
                this.billQuery.ORBillQuery.BillFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.ToTxnDate.SetValue(to);

                IMsgSetResponse responseMsgSet = this.sessionQB.SessionManager.DoRequests(requestMsgSet);

                if (responseMsgSet.ResponseList.Count > 0)
                {
                    IResponse item = responseMsgSet.ResponseList.GetAt(0);
                    string message = item.StatusMessage;
                    Console.WriteLine(message);

                    int code = item.StatusCode;
                    // Non-zero status codes leave billRetList null, so Count reports 0.
                    if (code == 0)
                    {
                        this.billRetList = (IBillRetList)item.Detail;
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                // Rethrown after logging; the finally block still closes the session.
                throw;
            }
            finally
            {
                sessionQB.closeQB();
            }
        }

        private QBBill getAtIndex(int index)
        {
            IBillRet billRet = billRetList.GetAt(index);
            QBBill bill = QBReadBill.readFromBillRet(billRet);
            return bill;
        }

        public int Count()
        {
            // Returns 0 before any query and after a failed one instead of reading a null list.
            return (this.billRetList != null) ? this.billRetList.Count : 0;
        }
    }
}
