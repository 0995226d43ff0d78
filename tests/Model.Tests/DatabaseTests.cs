/*
 * Integration tests that run against the database. The constructor empties every table the tests
 * touch, and the helpers insert rows with positional @p parameters. Each test then stores data
 * through a service or a Sql repository and reads it back. Invoices come from files that CfdiFiles
 * writes, and the two fixed months, Marzo and Abril, let period filters be checked.
 */
using Model.Concrete;
using Model.Entities;
using Model.Helpers;
using Model.Services;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace Model.Tests
{
    // Runs against the MariaDB that test.sh starts, through the connection string "MySql" of App.config.
    public class DatabaseTests
    {
        /// <summary>
        /// The company every helper inserts for unless told otherwise; OTRA010101AAA plays the
        /// other company.
        /// </summary>
        const string Rfc = "EMP010101AAA";
        const string Uuid1 = "AAAAAAAA-0000-4000-8000-000000000001";
        const string Uuid2 = "AAAAAAAA-0000-4000-8000-000000000002";
        static readonly DateTime Marzo = new DateTime(2026, 3, 1);
        static readonly DateTime Abril = new DateTime(2026, 4, 1);

        public DatabaseTests()
        {
            // xUnit makes a new instance for each test, so every test starts from these emptied
            // tables.
            foreach (var table in new[] { "Compania", "usuarios", "Cuentas", "CuentasAgrupadas", "listaSat", "Balanza", "CfdisPorPeriodo", "CfdisRelacionados", "ReceivePayment" })
                Execute("DELETE FROM " + table);
        }

        static void Execute(string sql, params object[] values)
        {
            var factory = new FactorySqlConnection();
            var parameters = values.Select((value, i) => factory.getParameter("@p" + i, value)).ToList();
            new MySqlConnectionDB().nonQuery(sql, parameters);
        }

        /// <summary>
        /// Naturaleza is always D; specialAccount stays null unless given.
        /// </summary>
        static void InsertCuenta(string listId, string account, string nombre, int nivel, string specialAccount = null, string rfc = Rfc)
        {
            Execute("INSERT INTO Cuentas (listid, rfc, account, nombre, nivel, naturaleza, specialAccount) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                listId, rfc, account, nombre, nivel, "D", specialAccount);
        }

        /// <summary>
        /// Activo is always 1; padre holds the parent's listid, or an empty string for a top-level
        /// account.
        /// </summary>
        static void InsertCuentaAgrupada(string listId, string cuentaSat, string padre, string rfc = Rfc)
        {
            Execute("INSERT INTO CuentasAgrupadas (listid, rfc, cuentaSat, activo, padre) VALUES (@p0, @p1, @p2, @p3, @p4)", listId, rfc, cuentaSat, 1, padre);
        }

        /// <summary>
        /// Writes a file with CfdiFiles and reads it back, giving a Cfdi with that uuid and total.
        /// </summary>
        static Cfdi ReadCfdi(string uuid, string total = "1160.00")
        {
            return CfdiServices.getInstance().getFromPaths(new[] { CfdiFiles.Write(uuid, total) }).Single();
        }

        [Fact]
        public void save_inserts_a_new_invoice_and_updates_one_already_stored_for_the_period()
        {
            var service = CfdiServices.getInstance();

            Assert.True(service.save(ReadCfdi(Uuid1), Marzo));
            // Saving the same uuid again in the same period replaces the row: only one stored row
            // remains, and it shows the second total, 2000.
            Assert.True(service.save(ReadCfdi(Uuid1, "2000.00"), Marzo));

            Assert.Equal(2000.0, Assert.Single(service.getSavedFrom(Marzo)).Total);
        }

        [Fact]
        public void getSavedFrom_lists_the_invoices_of_that_period_with_their_data()
        {
            var service = CfdiServices.getInstance();
            var cfdi = ReadCfdi(Uuid1);
            service.save(cfdi, Marzo);
            // The Abril invoice must stay out of Marzo's list.
            service.save(ReadCfdi(Uuid2), Abril);

            var stored = Assert.Single(service.getSavedFrom(Marzo));

            Assert.Equal(Uuid1, stored.UUID);
            Assert.Equal("EMI010101AAA", stored.RfcEmisor);
            Assert.Equal("Proveedor SA", stored.NombreEmisor);
            Assert.Equal("REC020202BBB", stored.RfcReceptor);
            Assert.Equal(new DateTime(2026, 3, 4, 10, 25, 0), stored.Fecha);
            Assert.Equal(1160.0, stored.Total);
            Assert.Equal(160.0, stored.Iva);
            Assert.Equal("Servicio contable", stored.Descripcion);
            // The stored XML reads back identical to the XML that was read from the file.
            Assert.Equal(cfdi.ContentXml, stored.ContentXml);
        }

        [Fact]
        public void delete_removes_the_invoice_from_that_period_only()
        {
            var service = CfdiServices.getInstance();
            var cfdi = ReadCfdi(Uuid1);
            service.save(cfdi, Marzo);
            // The same invoice is stored under two periods, so delete has to remove only the Marzo
            // row.
            service.save(cfdi, Abril);

            Assert.True(service.delete(cfdi, Marzo));

            Assert.Empty(service.getSavedFrom(Marzo));
            Assert.Single(service.getSavedFrom(Abril));
            // A second delete returns false, so the result tells whether a row was removed.
            Assert.False(service.delete(cfdi, Marzo));
        }

        [Fact]
        public void a_linked_invoice_is_listed_for_its_journal_entry_with_its_data()
        {
            var cfdi = ReadCfdi(Uuid1);
            CfdiServices.getInstance().save(cfdi, Marzo);
            var poliza = new RegistroPoliza { TxnId = "TXN-1" };
            var service = RelacionPolizaCfdiServices.getInstance();

            // Saved with 15 March and looked up with 20 March, yet the link is found and its
            // Periodo reads back as 1 March, so links are matched by month.
            Assert.True(service.saveRelacion(poliza, cfdi, new DateTime(2026, 3, 15)));

            var relacion = Assert.Single(service.getCfdisRelacionadosBy(poliza, new DateTime(2026, 3, 20)));
            Assert.Equal("TXN-1", relacion.TxnId);
            Assert.Equal(Uuid1, relacion.UUID);
            Assert.Equal(Marzo, relacion.Periodo);
            // The relation carries the stored invoice's data, not just its UUID.
            Assert.Equal(1160.0, relacion.Cfdi.Total);
            Assert.Equal("Proveedor SA", relacion.Cfdi.NombreEmisor);
            Assert.Empty(service.getCfdisRelacionadosBy(new RegistroPoliza { TxnId = "TXN-2" }, Marzo));
        }

        [Fact]
        public void agrupar_replaces_the_earlier_mapping_and_desagrupar_undoes_it()
        {
            InsertCuenta("L-11", "1100", "Caja", 2);
            // L-11 starts mapped to SAT account 100 under parent L-1; agrupar needs this earlier
            // row, as the next test shows.
            InsertCuentaAgrupada("L-11", "100", "L-1");
            var service = CuentasAgrupadasServices.getInstance(Rfc);
            var repository = new SqlCuentaAgrupadaRepository();
            CuentaAgrupada agrupada = null;
            QBAccount cuentaQb = null;

            // agrupar replaces the SAT account with 101.01, keeps Padre L-1 and passes the new
            // CuentaAgrupada to the callback.
            Assert.True(service.agrupar(new QBAccount { ListId = "L-11", Rfc = Rfc, AccountQB = "1100" }, new SATAccount { AccountSat = "101.01" }, c => agrupada = c));

            Assert.Equal("101.01", agrupada.AccountSat);
            Assert.Equal("L-1", agrupada.Padre);
            var stored = repository.getCuentaBy(Rfc, "L-11");
            Assert.Equal("101.01", stored.AccountSat);
            Assert.True(stored.Activo);

            // desagrupar sets the SAT account to "0" and hands back the QBAccount of L-11, whose
            // name Caja comes from the Cuentas row.
            Assert.True(service.desagrupar(stored, c => cuentaQb = c));

            Assert.Equal("Caja", cuentaQb.Nombre);
            Assert.Equal("0", repository.getCuentaBy(Rfc, "L-11").AccountSat);
        }

        [Fact]
        public void agrupar_of_an_account_with_no_earlier_mapping_fails_with_Log_set()
        {
            var service = CuentasAgrupadasServices.getInstance(Rfc);
            bool called = false;

            // L-404 has no CuentasAgrupadas row, so agrupar returns false, fills Log and never
            // calls the callback.
            Assert.False(service.agrupar(new QBAccount { ListId = "L-404", Rfc = Rfc }, new SATAccount { AccountSat = "101.01" }, c => called = true));

            Assert.NotEmpty(service.Log);
            Assert.False(called);
        }

        [Fact]
        public void mapped_accounts_of_level_1_and_the_children_of_one()
        {
            InsertCuenta("L-1", "1000", "Activo", 1);
            InsertCuenta("L-12", "1200", "Bancos", 2);
            InsertCuenta("L-11", "1100", "Caja", 2);
            // The same listid L-1 under another rfc must not show up for Rfc.
            InsertCuenta("L-1", "1000", "Activo", 1, rfc: "OTRA010101AAA");
            InsertCuentaAgrupada("L-1", "100", "");
            InsertCuentaAgrupada("L-12", "102", "L-1");
            InsertCuentaAgrupada("L-11", "101", "L-1");
            InsertCuentaAgrupada("L-1", "100", "", "OTRA010101AAA");
            var repository = new SqlCuentaAgrupadaRepository();

            // Only L-1, level 1 with an empty padre, comes back for Rfc.
            var cuenta = Assert.Single(repository.getCuentas(Rfc));

            Assert.Equal("L-1", cuenta.ListId);
            Assert.Equal("Activo", cuenta.FullName);
            Assert.Equal("100", cuenta.AccountSat);
            // Children of L-1 come back ordered by account number, 1100 before 1200, although L-12
            // was inserted first.
            Assert.Equal(new[] { "1100", "1200" }, repository.getCuentasHijas(Rfc, "L-1").Select(c => c.AccountNumber));
        }

        [Fact]
        public void ledger_accounts_are_listed_by_name_and_found_by_mapping_or_as_the_exchange_account()
        {
            InsertCuenta("L-2", "2000", "Bancos", 1);
            InsertCuenta("L-1", "1000", "Activo", 1);
            // Only this account carries specialAccount satExchangeGainLoss, which
            // getEspecialAccount looks for.
            InsertCuenta("L-9", "7000", "Utilidad cambiaria", 1, "satExchangeGainLoss");
            InsertCuenta("L-3", "3000", "Capital", 1, rfc: "OTRA010101AAA");
            var repository = new SqlQBAccountRepository();

            // Sorted by name and limited to Rfc, so Capital, which belongs to the other company,
            // is left out.
            Assert.Equal(new[] { "Activo", "Bancos", "Utilidad cambiaria" }, repository.getAccounts(Rfc).Select(a => a.Nombre));
            Assert.Equal("1000", repository.getAccountBy(new CuentaAgrupada { Rfc = Rfc, ListId = "L-1" }).AccountQB);
            // L-3 exists only under the other rfc, so looking it up by Rfc and listid gives null.
            Assert.Null(repository.getAccountBy(new CuentaAgrupada { Rfc = Rfc, ListId = "L-3" }));
            Assert.Equal("L-9", repository.getEspecialAccount(Rfc).ListId);
            Assert.Null(repository.getEspecialAccount("OTRA010101AAA"));
        }

        [Fact]
        public void the_SAT_catalogue_is_listed_by_account()
        {
            // Inserted as 102 then 101; the list must come back ordered by account.
            Execute("INSERT INTO listaSat (account, name) VALUES (@p0, @p1), (@p2, @p3)", "102", "Bancos", "101", "Caja");

            var accounts = new SqlSATAccountRepository().getAccounts().ToList();

            Assert.Equal(new[] { "101", "102" }, accounts.Select(a => a.AccountSat));
            Assert.Equal("Caja", accounts[0].Nombre);
        }

        [Fact]
        public void companies_are_added_changed_listed_and_removed()
        {
            var repository = new SqlEmpresaRepository();
            var empresa = new Empresa { Rfc = Rfc, Nombre = "Empresa SA", Direccion = "Monterrey", Logo = "logo.png", File = "empresa.qbw", Banco = "Banorte", Cuenta = "0123" };

            Assert.True(repository.save(empresa));
            Assert.Equal("empresa.qbw", Assert.Single(repository.getEmpresas()).File);

            empresa.Nombre = "Empresa Nueva SA";
            Assert.True(repository.update(empresa));
            var stored = Assert.Single(repository.getEmpresas());
            Assert.Equal("Empresa Nueva SA", stored.Nombre);
            // A field left unchanged, Cuenta, survives the update.
            Assert.Equal("0123", stored.Cuenta);

            Assert.True(repository.delete(empresa));
            Assert.Empty(repository.getEmpresas());
        }

        [Fact]
        public void a_user_is_valid_only_with_the_right_password()
        {
            byte[] salted = Encoding.UTF8.GetBytes("secreto" + "PASSWORD_SALT_PLACEHOLDER");
            // The stored password is the Base64 of SHA-256 over the UTF-8 bytes of the password
            // followed by a fixed suffix; isValid must hash the same way for the first assertion
            // to hold.
            Execute("INSERT INTO usuarios (nombre, password) VALUES (@p0, @p1)", "contador", Convert.ToBase64String(SHA256.Create().ComputeHash(salted)));
            var repository = new SqlUsuarioRepository();

            Assert.True(repository.isValid(new Usuario { UserName = "contador", Password = "secreto" }));
            // Only the case of one letter differs, and that already makes the password invalid.
            Assert.False(repository.isValid(new Usuario { UserName = "contador", Password = "Secreto" }));
        }

        [Fact]
        public void a_trial_balance_is_stored_found_read_back_and_deleted_for_its_month_and_company()
        {
            InsertCuenta("L-11", "1100", "Caja", 2);
            InsertCuentaAgrupada("L-11", "101.01", "L-1");
            // From and To span the whole of March through startMonth and endMonth; Rfc selects the
            // company.
            var parametros = new ParametrosBusqueda { From = Marzo.startMonth(), To = Marzo.endMonth(), Rfc = Rfc };
            var repository = new SqlBalanzaRepository();

            Assert.False(repository.exist(parametros));
            Assert.True(repository.save(new RegistroBalanza { ListID = "L-11", Inicial = "100.5", Debito = "20", Credito = "10", Final = "110.5" }, parametros));

            Assert.True(repository.exist(parametros));
            // Same dates but another rfc gives false, so exist also filters by company.
            Assert.False(repository.exist(new ParametrosBusqueda { From = parametros.From, To = parametros.To, Rfc = "OTRA010101AAA" }));
            var registro = Assert.Single(repository.getBy(parametros));
            // Account, FullName and Level come from the Cuentas row and CuentaSat from the
            // CuentasAgrupadas row of the same listid, so getBy joins both tables to the stored
            // row.
            Assert.Equal("1100", registro.Account);
            Assert.Equal("Caja", registro.FullName);
            Assert.Equal("100.5", registro.Inicial);
            Assert.Equal("110.5", registro.Final);
            Assert.Equal("2", registro.Level);
            Assert.Equal("101.01", registro.CuentaSat);

            Assert.True(repository.delete(parametros));
            Assert.False(repository.exist(parametros));
        }

        [Fact]
        public void stored_received_payments_are_listed_within_the_dates()
        {
            const string insert = "INSERT INTO ReceivePayment (TxnID, TxnNumber, TxnDate, TotalAmount, CurrencyRef, ARAccountRefFullName, CustomerRefFullName) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)";
            Execute(insert, "RP-1", 7, new DateTime(2026, 3, 31), 1500.5, "Peso Mexicano", "Cuentas por cobrar", "Cliente SA");
            // RP-0 on 28 February lies outside March. RP-1 on 31 March, the month's last day, must
            // be kept, so the upper bound is inclusive.
            Execute(insert, "RP-0", 6, new DateTime(2026, 2, 28), 10.0, "Peso Mexicano", "Cuentas por cobrar", "Cliente SA");

            var pago = Assert.Single(new SqlQBReceivePaymentRepository().getBy(Marzo, Marzo.endMonth()));

            Assert.Equal("RP-1", pago.TxnID);
            Assert.Equal(7, pago.TxnNumber);
            Assert.Equal(new DateTime(2026, 3, 31), pago.TxnDate);
            // 1500.5 is a sum of powers of two, so it stays exact even through a float column.
            Assert.Equal(1500.5, pago.TotalAmount);
            Assert.Equal("Peso Mexicano", pago.CurrencyRef);
            Assert.Equal("Cuentas por cobrar", pago.ARAccountRefFullName);
            Assert.Equal("Cliente SA", pago.CustomerRefFullName);
        }
    }
}
