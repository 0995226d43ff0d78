/*
 * Drives the QuickBooks repositories and the general-detail report against a small company written
 * as XML, checking date filtering, how each record's elements land in its entity's fields, and the
 * per-account balances. Each test instance writes the XML to its own temporary file and points
 * QB_COMPANY_FILE at it in the constructor; Dispose clears the variable and deletes the file. The
 * March window in From and To is shared by all tests, and the records sit inside it, on its edges
 * or outside it. Two tests run every read in Reads to check that a read releases the file and that
 * a missing file raises FileNotFoundException.
 */
using Model.DataAccess;
using Model.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Model.Tests
{
    // Reads from the QuickBooks stand-in, whose open company is the file that QB_COMPANY_FILE names.
    public class QuickBooksTests : IDisposable
    {
        /// <summary>
        /// Both bounds are inclusive: records on the first and last day of March are read, those a
        /// day outside are not.
        /// </summary>
        static readonly DateTime From = new DateTime(2026, 3, 1);
        static readonly DateTime To = new DateTime(2026, 3, 31);
        /// <summary>
        /// A fresh GUID in "N" format gives each test instance its own file, so no two tests write
        /// the same path.
        /// </summary>
        readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");

        // One read of each kind: the five repositories and the report.
        static readonly Action[] Reads =
        {
            () => new QBCheckRepository().getBy(From, To),
            () => new QBBillPaymentCheckRepository().getBy(From, To),
            () => new QBReceivePaymentRepository().getBy(From, To),
            () => new QBRecordDepositRepository().getBy(From, To),
            () => new QBBillRepository().getBills(From, To),
            () => new QBGeneralDetailReport().getSaldosFromReport(new ParametrosBusqueda { From = From, To = To }, (i, f) => { }),
        };

        /// <summary>
        /// Each transaction kind has one full record inside March and others before or after it;
        /// CHK-3 sits on the last day with a foreign currency. The ledger lines give each account
        /// entries before, inside and after the period.
        /// </summary>
        const string Company = @"<Company>
  <CheckRet>
    <TxnID>CHK-1</TxnID><TxnNumber>11</TxnNumber><TxnDate>2026-03-05</TxnDate><Amount>1500.5</Amount><ExchangeRate>1</ExchangeRate>
    <Memo>Renta marzo</Memo><RefNumber>1001</RefNumber><CurrencyRef><FullName>Peso Mexicano</FullName></CurrencyRef>
    <AccountRef><ListID>BANK-1</ListID><FullName>Bancos:Banorte</FullName></AccountRef>
    <PayeeEntityRef><ListID>V-1</ListID><FullName>Arrendadora SA</FullName></PayeeEntityRef>
    <LinkedTxnList><LinkedTxn><Amount>1000</Amount><RefNumber>F-1</RefNumber></LinkedTxn><LinkedTxn><Amount>500.5</Amount></LinkedTxn></LinkedTxnList>
  </CheckRet>
  <CheckRet><TxnID>CHK-2</TxnID><TxnDate>2026-04-01</TxnDate><Amount>9</Amount></CheckRet>
  <CheckRet><TxnID>CHK-3</TxnID><TxnDate>2026-03-31</TxnDate><Amount>200</Amount><ExchangeRate>17.5</ExchangeRate><CurrencyRef><FullName>US Dollar</FullName></CurrencyRef></CheckRet>
  <CheckRet><TxnID>CHK-4</TxnID><TxnDate>2026-02-28</TxnDate><Amount>9</Amount></CheckRet>
  <BillPaymentCheckRet>
    <TxnID>BPC-1</TxnID><TxnNumber>21</TxnNumber><TxnDate>2026-03-10</TxnDate><Amount>300</Amount><ExchangeRate>17.25</ExchangeRate>
    <RefNumber>2001</RefNumber><CurrencyRef><FullName>US Dollar</FullName></CurrencyRef>
    <BankAccountRef><ListID>BANK-2</ListID><FullName>Bancos:USD</FullName></BankAccountRef>
    <PayeeEntityRef><ListID>V-2</ListID></PayeeEntityRef>
    <AppliedToTxnRetList><AppliedToTxnRet><Amount>300</Amount><RefNumber>B-7</RefNumber></AppliedToTxnRet></AppliedToTxnRetList>
  </BillPaymentCheckRet>
  <BillPaymentCheckRet><TxnID>BPC-2</TxnID><TxnDate>2026-04-10</TxnDate></BillPaymentCheckRet>
  <ReceivePaymentRet>
    <TxnID>RP-1</TxnID><TxnNumber>31</TxnNumber><TxnDate>2026-03-15</TxnDate><TotalAmount>2320</TotalAmount><ExchangeRate>1</ExchangeRate>
    <Memo>Pago factura</Memo><RefNumber>3001</RefNumber><CurrencyRef><FullName>Peso Mexicano</FullName></CurrencyRef>
    <DepositToAccountRef><ListID>BANK-1</ListID></DepositToAccountRef>
    <ARAccountRef><ListID>AR-1</ListID><FullName>Cuentas por cobrar</FullName></ARAccountRef>
    <CustomerRef><ListID>C-1</ListID><FullName>Cliente SA</FullName></CustomerRef>
    <AppliedToTxnRetList><AppliedToTxnRet><Amount>1160</Amount></AppliedToTxnRet><AppliedToTxnRet><Amount>1160</Amount></AppliedToTxnRet></AppliedToTxnRetList>
  </ReceivePaymentRet>
  <ReceivePaymentRet><TxnID>RP-2</TxnID><TxnDate>2026-01-15</TxnDate></ReceivePaymentRet>
  <DepositRet>
    <TxnID>DEP-1</TxnID><TxnNumber>41</TxnNumber><TxnDate>2026-03-20</TxnDate><DepositTotal>700</DepositTotal><ExchangeRate>1</ExchangeRate>
    <Memo>Deposito</Memo><CurrencyRef><FullName>Peso Mexicano</FullName></CurrencyRef>
    <DepositToAccountRef><ListID>BANK-1</ListID></DepositToAccountRef>
    <CashBackInfoRet><AccountRef><ListID>CASH-1</ListID><FullName>Caja</FullName></AccountRef></CashBackInfoRet>
    <DepositLineRetList><DepositLineRet><Amount>400</Amount><CheckNumber>55</CheckNumber></DepositLineRet><DepositLineRet><Amount>300</Amount></DepositLineRet></DepositLineRetList>
  </DepositRet>
  <DepositRet><TxnID>DEP-2</TxnID><TxnDate>2026-05-20</TxnDate></DepositRet>
  <BillRet>
    <TxnDate>2026-03-03</TxnDate>
    <DataExtRetList><DataExtRet><DataExtName>UUID</DataExtName><DataExtType>0</DataExtType><DataExtValue>AAAAAAAA-0000</DataExtValue></DataExtRet></DataExtRetList>
  </BillRet>
  <BillRet><TxnDate>2026-04-03</TxnDate></BillRet>
  <LedgerLine><Account>Bancos</Account><TxnDate>2026-02-15</TxnDate><Debit>1000</Debit></LedgerLine>
  <LedgerLine><Account>Proveedores</Account><TxnDate>2026-02-10</TxnDate><Credit>500</Credit></LedgerLine>
  <LedgerLine><Account>Bancos</Account><TxnDate>2026-03-01</TxnDate><Credit>300.25</Credit></LedgerLine>
  <LedgerLine><Account>Proveedores</Account><TxnDate>2026-03-10</TxnDate><Debit>200</Debit></LedgerLine>
  <LedgerLine><Account>Bancos</Account><TxnDate>2026-03-31</TxnDate><Debit>50</Debit></LedgerLine>
  <LedgerLine><Account>Bancos</Account><TxnDate>2026-04-01</TxnDate><Debit>999</Debit></LedgerLine>
</Company>";

        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts from a freshly written
        /// company.
        /// </summary>
        public QuickBooksTests()
        {
            File.WriteAllText(path, Company);
            // The variable is process-wide, so it stays pointed at this file until Dispose clears
            // it.
            Environment.SetEnvironmentVariable("QB_COMPANY_FILE", path);
        }

        public void Dispose()
        {
            // The variable is cleared before the file is deleted.
            Environment.SetEnvironmentVariable("QB_COMPANY_FILE", null);
            File.Delete(path);
        }

        [Fact]
        public void checks_within_the_dates_with_their_fields()
        {
            var checks = new QBCheckRepository().getBy(From, To).ToList();

            // Only CHK-1 and CHK-3 fall in March, in document order; CHK-3 on the last day is
            // kept, CHK-2 and CHK-4 a day outside are dropped.
            Assert.Equal(new[] { "CHK-1", "CHK-3" }, checks.Select(c => c.TxnID));
            var check = checks[0];
            Assert.Equal(11, check.TxnNumber);
            Assert.Equal(new DateTime(2026, 3, 5), check.TxnDate);
            Assert.Equal(1500.5, check.TotalAmount);
            Assert.Equal(1f, check.ExchangeRate);
            Assert.Equal("Renta marzo", check.Memo);
            Assert.Equal("1001", check.RefNumber);
            Assert.Equal("Peso Mexicano", check.CurrencyRef);
            // A check's AccountRef fills the ARAccountRef fields, and the linked transactions give
            // the applied amounts 1000 and 500.5.
            Assert.Equal("BANK-1", check.ARAccountRefId);
            Assert.Equal("Bancos:Banorte", check.ARAccountRefFullName);
            Assert.Equal("V-1", check.PayeeRefId);
            Assert.Equal(new[] { 1000.0, 500.5 }, check.AppliedToTxns.Select(a => a.Amount));
            Assert.Equal(17.5f, checks[1].ExchangeRate);
            Assert.Equal("US Dollar", checks[1].CurrencyRef);
            // A record with no Memo gets an empty string, and one with no linked list gets an
            // empty collection rather than null.
            Assert.Equal("", checks[1].Memo);
            Assert.Empty(checks[1].AppliedToTxns);
        }

        [Fact]
        public void bill_payment_checks_within_the_dates_with_their_fields()
        {
            // BPC-2 is dated in April, so only BPC-1 is read.
            var check = Assert.Single(new QBBillPaymentCheckRepository().getBy(From, To));

            Assert.Equal("BPC-1", check.TxnID);
            Assert.Equal(21, check.TxnNumber);
            Assert.Equal(300.0, check.TotalAmount);
            Assert.Equal(17.25f, check.ExchangeRate);
            Assert.Equal("US Dollar", check.CurrencyRef);
            // For these checks the BankAccountRef fills the ARAccountRef fields.
            Assert.Equal("BANK-2", check.ARAccountRefId);
            Assert.Equal("Bancos:USD", check.ARAccountRefFullName);
            Assert.Equal("V-2", check.PayeeRefId);
            var applied = Assert.Single(check.AppliedToTxns);
            Assert.Equal(300.0, applied.Amount);
            // The applied line carries an exchange rate of 1.0, not the check's 17.25.
            Assert.Equal(1.0, applied.ExchangeRate);
        }

        [Fact]
        public void received_payments_within_the_dates_with_their_fields()
        {
            // RP-2 in January is outside the window.
            var pago = Assert.Single(new QBReceivePaymentRepository().getBy(From, To));

            Assert.Equal("RP-1", pago.TxnID);
            Assert.Equal(31, pago.TxnNumber);
            Assert.Equal(new DateTime(2026, 3, 15), pago.TxnDate);
            Assert.Equal(2320.0, pago.TotalAmount);
            Assert.Equal("3001", pago.RefNumber);
            Assert.Equal("BANK-1", pago.DepositToAccountRefId);
            Assert.Equal("AR-1", pago.ARAccountRefId);
            Assert.Equal("Cuentas por cobrar", pago.ARAccountRefFullName);
            Assert.Equal("C-1", pago.CustomerRefId);
            Assert.Equal("Cliente SA", pago.CustomerRefFullName);
            // The two applied amounts of 1160 add up to the 2320 total, which comes from
            // TotalAmount.
            Assert.Equal(new[] { 1160.0, 1160.0 }, pago.AppliedToTxns.Select(a => a.Amount));
        }

        [Fact]
        public void deposits_within_the_dates_with_their_fields()
        {
            var deposito = Assert.Single(new QBRecordDepositRepository().getBy(From, To));

            Assert.Equal("DEP-1", deposito.TxnID);
            Assert.Equal(41, deposito.TxnNumber);
            // The XML has no RefNumber for this deposit, and the asserted RefNumber equals
            // TxnNumber, 41.
            Assert.Equal(41, deposito.RefNumber);
            Assert.Equal(700.0, deposito.TotalAmount);
            Assert.Equal("Deposito", deposito.Memo);
            Assert.Equal("BANK-1", deposito.DepositToAccountRefId);
            Assert.Equal("CASH-1", deposito.ARAccountRefId);
            Assert.Equal("Caja", deposito.ARAccountRefFullName);
            Assert.Equal(new[] { 400.0, 300.0 }, deposito.AppliedToTxns.Select(a => a.Amount));
        }

        [Fact]
        public void bills_within_the_dates()
        {
            // Of the two bills only the one dated in March is read.
            Assert.Single(new QBBillRepository().getBills(From, To));
        }

        [Fact]
        public void the_report_gives_each_account_its_balance_before_the_period_and_its_movements_in_it()
        {
            List<SaldoInicialCuenta> iniciales = null;
            List<SaldoFinalCuentas> finales = null;

            // The test reads the lists straight after the call, so it relies on the callback
            // running before getSaldosFromReport returns.
            new QBGeneralDetailReport().getSaldosFromReport(new ParametrosBusqueda { From = From, To = To }, (i, f) => { iniciales = i; finales = f; });

            Assert.Equal(new[] { "Bancos", "Proveedores" }, iniciales.Select(s => s.CuentaNombre));
            // Opening balances are debits minus credits before March: Bancos 1000, Proveedores 0 -
            // 500 = -500.
            Assert.Equal(new[] { 1000m, -500m }, iniciales.Select(s => s.SaldoInicial));
            Assert.Equal(new[] { "Bancos", "Proveedores" }, finales.Select(s => s.NombreCuenta));
            Assert.Equal(new[] { 50m, 200m }, finales.Select(s => s.Debito));
            Assert.Equal(new[] { 300.25m, 0m }, finales.Select(s => s.Credito));
            // Bancos closes at 1000 + 50 - 300.25 = 749.75, counting the lines on March 1 and
            // March 31 but not the 999 in April; Proveedores closes at -500 + 200 = -300.
            Assert.Equal(new[] { 749.75m, -300m }, finales.Select(s => s.SaldoFinal));
        }

        [Fact]
        public void a_read_that_matches_nothing_gives_no_results_of_an_earlier_read()
        {
            var checks = new QBCheckRepository();
            var billPayments = new QBBillPaymentCheckRepository();
            var payments = new QBReceivePaymentRepository();
            var deposits = new QBRecordDepositRepository();
            var bills = new QBBillRepository();
            // No record in the company is dated in January 2025.
            DateTime emptyFrom = new DateTime(2025, 1, 1), emptyTo = new DateTime(2025, 1, 31);

            Assert.NotEmpty(checks.getBy(From, To));
            Assert.NotEmpty(billPayments.getBy(From, To));
            Assert.NotEmpty(payments.getBy(From, To));
            Assert.NotEmpty(deposits.getBy(From, To));
            Assert.NotEmpty(bills.getBills(From, To));
            // The same instances that just returned March records return nothing for the empty
            // window, so no results carry over from one call to the next.
            Assert.Empty(checks.getBy(emptyFrom, emptyTo));
            Assert.Empty(billPayments.getBy(emptyFrom, emptyTo));
            Assert.Empty(payments.getBy(emptyFrom, emptyTo));
            Assert.Empty(deposits.getBy(emptyFrom, emptyTo));
            Assert.Empty(bills.getBills(emptyFrom, emptyTo));
        }

        [Fact]
        public void each_read_ends_its_session_so_the_company_file_is_free_again()
        {
            foreach (var read in Reads)
            {
                read();
                // Rewriting the file after each read only succeeds once that read has let go of
                // it, so any read still holding the file fails the test.
                File.WriteAllText(path, Company);
            }
        }

        [Fact]
        public void with_no_company_file_each_read_fails()
        {
            // The path points to a file that was never written, while the test's own file stays in
            // place for Dispose to delete.
            Environment.SetEnvironmentVariable("QB_COMPANY_FILE", Path.Combine(Path.GetTempPath(), "missing-company.xml"));

            foreach (var read in Reads)
                Assert.Throws<FileNotFoundException>(read);
        }
    }
}
