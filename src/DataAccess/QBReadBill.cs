/*
 * Builds a QBBill from a QuickBooks bill record, walking each of the bill's data-extension entries
 * and reading its name, type and value; a null or empty list skips the loop.
 */
using Interop.QBFC13;
using Model.Entities;
namespace Model.DataAccess
{
	public class QBReadBill
	{
		public static QBBill readFromBillRet(IBillRet billRet)
		{
			QBBill qBBill = new QBBill();
			{
				if (billRet.DataExtRetList?.Count > 0)
				{
					for (int i = 0; i < billRet.DataExtRetList.Count; i++)
					{
						string dataExtName = billRet.DataExtRetList.GetAt(i).DataExtName.GetValue();
						ENDataExtType dataExtType = billRet.DataExtRetList.GetAt(i).DataExtType.GetValue();
						string dataExtValue = billRet.DataExtRetList.GetAt(i).DataExtValue.GetValue();
					}
				}
			}
			return qBBill;
		}
	}
}
