/*
 * Reads QuickBooks deposits dated within a range and maps each one with QBReadRecordDeposit. getBy
 * runs executeQuery, which stores one response's deposit list in a field, then reads that list by
 * index up to Count. Because the mapper catches its own errors, a bad record yields a partly
 * filled entry rather than aborting the list.
 */
using Interop.QBFC13;
using Model.Abstract;
using Model.Entities;
using System;
using System.Collections.Generic;

namespace Model.DataAccess
{
	public class QBRecordDepositRepository : IQBRecordDepositRepository
	{
		private IDepositQuery depositQuery;
		private IDepositRetList depositRetList;
		private SessionQB sessionQB;

		public QBRecordDepositRepository()
		{		
			sessionQB = new SessionQB();
		}

		public IEnumerable<QBRecordDeposit> getBy(DateTime from, DateTime to)
		{
			executeQuery(from, to);
			List<QBRecordDeposit> quickBooksRecordDeposits = new List<QBRecordDeposit>();
			for (int i = 0; i < Count(); i++)
			{
				quickBooksRecordDeposits.Add(getAtIndex(i));
			}
			return quickBooksRecordDeposits;
		}

		private void executeQuery(DateTime from, DateTime to)
		{
			// Reset so that a failed status or a thrown request leaves Count at 0 instead of
			// returning old deposits.
			depositRetList = null;
			try
			{
				sessionQB.initSession();
				IMsgSetRequest msgSetRequest = sessionQB.RespuestaMsgSet;
				depositQuery = sessionQB.RespuestaMsgSet.AppendDepositQueryRq();
				// Requests line items, which the mapper needs to build applied transactions, plus
				// metadata, filtered by transaction date.
				depositQuery.IncludeLineItems.SetValue(true);
				depositQuery.metaData.SetValue(ENmetaData.mdMetaDataAndResponseData);
				depositQuery.ORDepositQuery.DepositFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.FromTxnDate.SetValue(from);
				depositQuery.ORDepositQuery.DepositFilter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter.ToTxnDate.SetValue(to);
				IMsgSetResponse msgSetResponse = sessionQB.SessionManager.DoRequests(msgSetRequest);
				if (msgSetResponse.ResponseList.Count > 0)
				{
					IResponse response = msgSetResponse.ResponseList.GetAt(0);
					string responseStatus = response.StatusMessage;
					System.Console.WriteLine(responseStatus);

					if ((response.StatusCode) == 0)
						depositRetList = (IDepositRetList)response.Detail;
				}
			}
			catch(Exception e)
            {
				System.Console.WriteLine(e.ToString());
				throw;
            }
			finally
			{
				// Runs whether the request succeeds or throws, so the session is released after
				// each query.
				sessionQB.closeQB();
			}
		}
		private QBRecordDeposit getAtIndex(int index)
		{
			// Valid only after executeQuery has set the list.
			IDepositRet depositRet = depositRetList.GetAt(index);
			QBRecordDeposit quickBooksRecordDeposit = QBReadRecordDeposit.readFromRecordDepositRet(depositRet);
			return quickBooksRecordDeposit;
		}

		public int Count()
		{
			int count = depositRetList?.Count ?? 0;
			return count;
		}
	}
}
