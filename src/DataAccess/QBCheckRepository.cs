/*
 * Loads checks dated within a range from QuickBooks through QBFC and converts each to a QBCheck
 * via QBReadCheck. getBy first runs executeQuery, which starts the session, appends a single check
 * query with line items and a transaction date filter, sends it, and keeps the returned list in a
 * field. getBy then reads that field by index until Count. The stored list is replaced on each
 * query, and it is closed over nothing else, so results from one call never mix with another.
 */
using Interop.QBFC13;
using Model.Abstract;
using Model.Entities;
using System;
using System.Collections.Generic;

namespace Model.DataAccess
{
    public class QBCheckRepository : IQBCheckRepository
    {
        ICheckQuery checkQuery;
        /// <summary>
        /// Latest query result; it is null until a query succeeds with status zero.
        /// </summary>
        ICheckRetList checkRetList;
        SessionQB sessionQB;

        public QBCheckRepository()
        {
            this.sessionQB = new SessionQB();
        }

        /// <summary>
        /// Returns an empty sequence when the status is not zero or the response list is empty.
        /// </summary>
        public IEnumerable<QBCheck> getBy(DateTime from, DateTime to)
        {
            executeQuery(from, to);
            List<QBCheck> checks = new List<QBCheck>();
            for (int i = 0; i < Count(); i++)
            {
                checks.Add(getAtIndex(i));
            }
            return checks;
        }

        private void executeQuery(DateTime from, DateTime to)
        {
            // Cleared up front so that Count is 0 if the request throws or reports an error.
            this.checkRetList = null;
            try
            {
                this.sessionQB.initSession();

                IMsgSetRequest requestMsgSet = sessionQB.RespuestaMsgSet;
                // The query is added to the session's request set, which is the same object passed
                // to DoRequests below.
                this.checkQuery = sessionQB.RespuestaMsgSet.AppendCheckQueryRq();

                this.checkQuery.IncludeLineItems.SetValue(true);
                this.checkQuery.metaData.SetValue(ENmetaData.mdMetaDataAndResponseData);

                // The range is inclusive of both dates given to the transaction date filter.
                this.checkQuery.ORTxnQuery.TxnFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.FromTxnDate.SetValue(from);
                this.checkQuery.ORTxnQuery.TxnFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.ToTxnDate.SetValue(to);

                IMsgSetResponse responseMsgSet = this.sessionQB.SessionManager.DoRequests(requestMsgSet);

                if (responseMsgSet.ResponseList.Count > 0)
                {
                    // Only the first response is read, matching the single appended request.
                    IResponse item = responseMsgSet.ResponseList.GetAt(0);
                    string message = item.StatusMessage;
                    Console.WriteLine(message);

                    int code = item.StatusCode;
                    // Only status zero stores the results; any other status falls through and
                    // leaves the list null.
                    if (code == 0)
                    {
                        this.checkRetList = (ICheckRetList)item.Detail;
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
                throw;
            }
            finally
            {
                // Runs after success or failure, so the session is never left open by this method.
                sessionQB.closeQB();
            }
        }

        private QBCheck getAtIndex(int index)
        {
            ICheckRet check = checkRetList.GetAt(index);
            QBCheck billCheck = QBReadCheck.readFromCheckRet(check);
            return billCheck;
        }

        public int Count()
        {
            return (this.checkRetList != null) ? this.checkRetList.Count : 0;
        }
    }
}
