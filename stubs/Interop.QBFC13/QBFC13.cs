/*
 * Stand-in for the QuickBooks Desktop SDK's COM interop (Interop.QBFC13). QuickBooks is a host
 * program that can't run here, so this plain replacement holds only the types and members that
 * src/DataAccess calls. Its open company is an XML file named by the environment variable
 * QB_COMPANY_FILE: CheckRet, BillPaymentCheckRet, ReceivePaymentRet, DepositRet and BillRet
 * elements whose children carry the names of the Ret members (a list's children are its items),
 * and LedgerLine elements (Account, TxnDate, Debit, Credit) for the general-ledger report.
 * DoRequests answers each appended query from that file; a query that matches nothing answers
 * status 1 and no list, as QuickBooks does. A begun session holds the file open until EndSession.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Interop.QBFC13
{
    public enum ENOpenMode { omDontCare }
    public enum ENRqOnError { roeContinue }
    public enum ENmetaData { mdMetaDataAndResponseData }
    public enum ENReportOpenBalanceAsOf { robaoReportEndDate }
    public enum ENIncludeColumn { icDebit, icCredit, icRunningBalance }
    public enum ENGeneralDetailReportType { gdrtGeneralLedger }
    public enum ENDataExtType { }

    public class QBSessionManager
    {
        private XElement company;
        private FileStream file;

        /// <summary>
        /// Returns an empty request whatever the country and version; QBFC's real session manager
        /// builds a request for that country and SDK version.
        /// </summary>
        public IMsgSetRequest CreateMsgSetRequest(string country, short majorVersion, short minorVersion)
        {
            return new IMsgSetRequest();
        }

        /// <summary>
        /// Does nothing in this stub, whereas the real OpenConnection connects to an installed
        /// QuickBooks and fails when it can't.
        /// </summary>
        public void OpenConnection(string appId, string appName) { }

        /// <summary>
        /// The companyFile and openMode arguments are ignored here; real QuickBooks opens the
        /// company file named by companyFile.
        /// </summary>
        public void BeginSession(string companyFile, ENOpenMode openMode)
        {
            string path = Environment.GetEnvironmentVariable("QB_COMPANY_FILE");
            if (string.IsNullOrEmpty(path))
                throw new InvalidOperationException("No company file is open: QB_COMPANY_FILE is not set.");
            file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            company = XElement.Load(file);
        }

        public IMsgSetResponse DoRequests(IMsgSetRequest request)
        {
            if (company == null)
                throw new InvalidOperationException("No session has begun.");
            var response = new IMsgSetResponse();
            foreach (QBQuery query in request.Queries)
            {
                object detail = query.Answer(company);
                if (detail is QBList list && list.Count == 0)
                    response.ResponseList.Add(new IResponse { StatusCode = 1, StatusMessage = "A query request did not find a matching object in QuickBooks" });
                else
                    response.ResponseList.Add(new IResponse { StatusCode = 0, StatusMessage = "Status OK", Detail = detail });
            }
            return response;
        }

        public void EndSession()
        {
            company = null;
            file.Dispose();
        }

        /// <summary>
        /// Does nothing here; in QBFC it closes the connection that OpenConnection made.
        /// </summary>
        public void CloseConnection() { }
    }

    public class RequestAttributes
    {
        public ENRqOnError OnError { get; set; }
    }

    public class IMsgSetRequest
    {
        internal readonly List<QBQuery> Queries = new List<QBQuery>();

        public RequestAttributes Attributes { get; } = new RequestAttributes();

        public ICheckQuery AppendCheckQueryRq() { return Append(new ICheckQuery()); }
        public IBillPaymentCheckQuery AppendBillPaymentCheckQueryRq() { return Append(new IBillPaymentCheckQuery()); }
        public IReceivePaymentQuery AppendReceivePaymentQueryRq() { return Append(new IReceivePaymentQuery()); }
        public IDepositQuery AppendDepositQueryRq() { return Append(new IDepositQuery()); }
        public IBillQuery AppendBillQueryRq() { return Append(new IBillQuery()); }
        public IGeneralDetailReportQuery AppendGeneralDetailReportQueryRq() { return Append(new IGeneralDetailReportQuery()); }

        private T Append<T>(T query) where T : QBQuery
        {
            Queries.Add(query);
            return query;
        }
    }

    public class IMsgSetResponse
    {
        public QBList<IResponse> ResponseList { get; } = new QBList<IResponse>();
    }

    public class IResponse
    {
        public int StatusCode { get; internal set; }
        public string StatusMessage { get; internal set; }
        public object Detail { get; internal set; }
    }

    public abstract class QBValue
    {
        internal abstract void Parse(string text);
    }

    public class QBValue<T> : QBValue
    {
        private T value;

        public void SetValue(T value) { this.value = value; }

        public T GetValue() { return value; }

        internal override void Parse(string text)
        {
            value = (T)(typeof(T).IsEnum ? Enum.Parse(typeof(T), text) : Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture));
        }
    }

    public abstract class QBList
    {
        public abstract int Count { get; }

        internal abstract object AddNew();
    }

    public class QBList<T> : QBList where T : new()
    {
        private readonly List<T> items = new List<T>();

        public override int Count { get { return items.Count; } }

        public T GetAt(int index) { return items[index]; }

        internal void Add(T item) { items.Add(item); }

        internal override object AddNew()
        {
            var item = new T();
            items.Add(item);
            return item;
        }
    }

    internal static class CompanyFile
    {
        // Sets each member that a child element names: a value from its text, a list from its
        // children, any other object from the child's own children.
        internal static void Fill(object target, XElement element)
        {
            foreach (XElement child in element.Elements())
            {
                var property = target.GetType().GetProperty(child.Name.LocalName);
                if (property == null) continue;
                object member = Activator.CreateInstance(property.PropertyType);
                if (member is QBValue value)
                    value.Parse(child.Value);
                else if (member is QBList list)
                    foreach (XElement item in child.Elements()) Fill(list.AddNew(), item);
                else
                    Fill(member, child);
                property.SetValue(target, member);
            }
        }
    }

    public abstract class QBQuery
    {
        internal abstract object Answer(XElement company);
    }

    public class TxnDateFilter
    {
        public QBValue<DateTime> FromTxnDate { get; } = new QBValue<DateTime>();
        public QBValue<DateTime> ToTxnDate { get; } = new QBValue<DateTime>();
    }

    public class ORTxnDateRangeFilter { public TxnDateFilter TxnDateFilter { get; } = new TxnDateFilter(); }
    public class TxnDateRangeFilter { public ORTxnDateRangeFilter ORTxnDateRangeFilter { get; } = new ORTxnDateRangeFilter(); }
    public class ORDateRangeFilter { public TxnDateRangeFilter TxnDateRangeFilter { get; } = new TxnDateRangeFilter(); }
    public class TxnFilter { public ORDateRangeFilter ORDateRangeFilter { get; } = new ORDateRangeFilter(); }
    public class ORTxnQuery { public TxnFilter TxnFilter { get; } = new TxnFilter(); }
    public class ORBillQuery { public TxnFilter BillFilter { get; } = new TxnFilter(); }
    public class ORDepositQuery { public TxnFilter DepositFilter { get; } = new TxnFilter(); }

    // A query for one kind of transaction: its answer lists the company's TRet elements (named
    // without the leading I) whose TxnDate lies within the filter's dates.
    public abstract class TxnQuery<TList, TRet> : QBQuery where TList : QBList<TRet>, new() where TRet : new()
    {
        public QBValue<bool> IncludeLineItems { get; } = new QBValue<bool>();
        public QBValue<ENmetaData> metaData { get; } = new QBValue<ENmetaData>();

        protected abstract TxnFilter Filter { get; }

        internal override object Answer(XElement company)
        {
            TxnDateFilter dates = Filter.ORDateRangeFilter.TxnDateRangeFilter.ORTxnDateRangeFilter.TxnDateFilter;
            var list = new TList();
            foreach (XElement element in company.Elements(typeof(TRet).Name.Substring(1)))
            {
                DateTime date = ((DateTime)element.Element("TxnDate")).Date;
                // An unset date filter reads as default(DateTime), so nothing matches, unlike
                // QuickBooks, where a query with no date filter is not limited by date.
                if (date >= dates.FromTxnDate.GetValue().Date && date <= dates.ToTxnDate.GetValue().Date)
                    CompanyFile.Fill(list.AddNew(), element);
            }
            return list;
        }
    }

    public abstract class TxnQueryByORTxnQuery<TList, TRet> : TxnQuery<TList, TRet> where TList : QBList<TRet>, new() where TRet : new()
    {
        public ORTxnQuery ORTxnQuery { get; } = new ORTxnQuery();
        protected override TxnFilter Filter { get { return ORTxnQuery.TxnFilter; } }
    }

    public class QBRef
    {
        public QBValue<string> ListID { get; set; }
        public QBValue<string> FullName { get; set; }
    }

    // The members that the Ret of every kind of transaction has.
    public class TxnRet
    {
        public QBValue<string> TxnID { get; set; }
        public QBValue<int> TxnNumber { get; set; }
        public QBValue<DateTime> TxnDate { get; set; }
        public QBValue<float> ExchangeRate { get; set; }
        public QBValue<string> Memo { get; set; }
        public QBRef CurrencyRef { get; set; }
    }

    public class ILinkedTxn
    {
        public QBValue<double> Amount { get; set; }
        public QBValue<string> RefNumber { get; set; }
    }

    public class IAppliedToTxnRet
    {
        public QBValue<double> Amount { get; set; }
        public QBValue<string> RefNumber { get; set; }
    }

    public class ICheckQuery : TxnQueryByORTxnQuery<ICheckRetList, ICheckRet> { }

    public class ICheckRetList : QBList<ICheckRet> { }

    public class ICheckRet : TxnRet
    {
        public QBValue<double> Amount { get; set; }
        public QBValue<string> RefNumber { get; set; }
        public QBRef AccountRef { get; set; }
        public QBRef PayeeEntityRef { get; set; }
        public QBList<ILinkedTxn> LinkedTxnList { get; set; }
    }

    public class IBillPaymentCheckQuery : TxnQueryByORTxnQuery<IBillPaymentCheckRetList, IBillPaymentCheckRet> { }

    public class IBillPaymentCheckRetList : QBList<IBillPaymentCheckRet> { }

    public class IBillPaymentCheckRet : TxnRet
    {
        public QBValue<double> Amount { get; set; }
        public QBValue<string> RefNumber { get; set; }
        public QBRef BankAccountRef { get; set; }
        public QBRef PayeeEntityRef { get; set; }
        public QBList<IAppliedToTxnRet> AppliedToTxnRetList { get; set; }
    }

    public class IReceivePaymentQuery : TxnQueryByORTxnQuery<IReceivePaymentRetList, IReceivePaymentRet> { }

    public class IReceivePaymentRetList : QBList<IReceivePaymentRet> { }

    public class IReceivePaymentRet : TxnRet
    {
        public QBValue<double> TotalAmount { get; set; }
        public QBValue<string> RefNumber { get; set; }
        public QBRef DepositToAccountRef { get; set; }
        public QBRef ARAccountRef { get; set; }
        public QBRef CustomerRef { get; set; }
        public QBList<IAppliedToTxnRet> AppliedToTxnRetList { get; set; }
    }

    public class IDepositQuery : TxnQuery<IDepositRetList, IDepositRet>
    {
        public ORDepositQuery ORDepositQuery { get; } = new ORDepositQuery();
        protected override TxnFilter Filter { get { return ORDepositQuery.DepositFilter; } }
    }

    public class IDepositRetList : QBList<IDepositRet> { }

    public class CashBackInfoRet
    {
        public QBRef AccountRef { get; set; }
    }

    public class IDepositLineRet
    {
        public QBValue<double> Amount { get; set; }
        public QBValue<string> CheckNumber { get; set; }
    }

    public class IDepositRet : TxnRet
    {
        public QBValue<double> DepositTotal { get; set; }
        public QBRef DepositToAccountRef { get; set; }
        public CashBackInfoRet CashBackInfoRet { get; set; }
        public QBList<IDepositLineRet> DepositLineRetList { get; set; }
    }

    public class IBillQuery : TxnQuery<IBillRetList, IBillRet>
    {
        public QBValue<bool> IncludeLinkedTxns { get; } = new QBValue<bool>();
        public ORBillQuery ORBillQuery { get; } = new ORBillQuery();
        protected override TxnFilter Filter { get { return ORBillQuery.BillFilter; } }
    }

    public class IBillRetList : QBList<IBillRet> { }

    public class DataExtRet
    {
        public QBValue<string> DataExtName { get; set; }
        public QBValue<ENDataExtType> DataExtType { get; set; }
        public QBValue<string> DataExtValue { get; set; }
    }

    public class IBillRet
    {
        public QBList<DataExtRet> DataExtRetList { get; set; }
    }

    public class ReportPeriod
    {
        public QBValue<DateTime> FromReportDate { get; } = new QBValue<DateTime>();
        public QBValue<DateTime> ToReportDate { get; } = new QBValue<DateTime>();
    }

    public class ORReportPeriod { public ReportPeriod ReportPeriod { get; } = new ReportPeriod(); }

    // The general ledger up to ToReportDate: per account, in the order the file first names it, a
    // DataRow with its balance (debits less credits) before FromReportDate, then a SubtotalRow with
    // the debits and credits from FromReportDate to ToReportDate and the balance at the end.
    public class IGeneralDetailReportQuery : QBQuery
    {
        public QBValue<ENReportOpenBalanceAsOf> ReportOpenBalanceAsOf { get; } = new QBValue<ENReportOpenBalanceAsOf>();
        public QBValue<bool> DisplayReport { get; } = new QBValue<bool>();
        public List<ENIncludeColumn> IncludeColumnList { get; } = new List<ENIncludeColumn>();
        public ORReportPeriod ORReportPeriod { get; } = new ORReportPeriod();
        public QBValue<ENGeneralDetailReportType> GeneralDetailReportType { get; } = new QBValue<ENGeneralDetailReportType>();

        /// <summary>
        /// ReportOpenBalanceAsOf, DisplayReport, IncludeColumnList and GeneralDetailReportType are
        /// never read, so every answer has the same row and column layout, whereas QuickBooks lays
        /// out its report columns according to IncludeColumnList.
        /// </summary>
        internal override object Answer(XElement company)
        {
            DateTime from = ORReportPeriod.ReportPeriod.FromReportDate.GetValue().Date;
            DateTime to = ORReportPeriod.ReportPeriod.ToReportDate.GetValue().Date;
            var report = new IReportRet();
            var lines = company.Elements("LedgerLine").Select(line => new
            {
                Account = (string)line.Element("Account"),
                Date = ((DateTime)line.Element("TxnDate")).Date,
                Debit = (decimal?)line.Element("Debit") ?? 0,
                Credit = (decimal?)line.Element("Credit") ?? 0
            }).Where(line => line.Date <= to);
            foreach (var account in lines.GroupBy(line => line.Account))
            {
                decimal opening = account.Where(line => line.Date < from).Sum(line => line.Debit - line.Credit);
                decimal debits = account.Where(line => line.Date >= from).Sum(line => line.Debit);
                decimal credits = account.Where(line => line.Date >= from).Sum(line => line.Credit);
                report.ReportData.ORReportDataList.Add(new IORReportData { DataRow = new ReportRow(account.Key, null, null, opening) });
                report.ReportData.ORReportDataList.Add(new IORReportData { SubtotalRow = new ReportRow(account.Key, debits, credits, opening + debits - credits) });
            }
            return report;
        }
    }

    public class IReportRet
    {
        public ReportData ReportData { get; } = new ReportData();
    }

    public class ReportData
    {
        public QBList<IORReportData> ORReportDataList { get; } = new QBList<IORReportData>();
    }

    public class IORReportData
    {
        public ReportRow DataRow { get; internal set; }
        public ReportRow SubtotalRow { get; internal set; }
    }

    public class ReportRow
    {
        // Column 1 is the account's name; columns 2 to 4 hold the given amounts, skipping nulls.
        internal ReportRow(string account, params decimal?[] amounts)
        {
            RowData = new QBValue<string>();
            RowData.SetValue(account);
            Add(1, account);
            for (int i = 0; i < amounts.Length; i++)
                if (amounts[i] != null) Add(i + 2, amounts[i].Value.ToString(CultureInfo.InvariantCulture));
        }

        public QBValue<string> RowData { get; private set; }
        public QBList<IColData> ColDataList { get; } = new QBList<IColData>();

        private void Add(int colID, string value)
        {
            var col = new IColData();
            col.colID.SetValue(colID);
            col.value.SetValue(value);
            ColDataList.Add(col);
        }
    }

    public class IColData
    {
        public QBValue<int> colID { get; } = new QBValue<int>();
        public QBValue<string> value { get; } = new QBValue<string>();
    }
}
