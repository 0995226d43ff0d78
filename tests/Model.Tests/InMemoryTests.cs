/*
 * Checks the balance-report totals, the fixed choice lists, the in-memory accounts and users, the
 * date, amount and data-reader helpers, and change notification on the company entity, all without
 * a database or company file. The TotalBalanza tests feed amounts through add and read the four
 * running totals back, directly or through BalanzaConTotal. The helper tests call extension
 * methods on DateTime, float, string and IDataReader; the amount test swaps the thread culture
 * because the formatted text depends on it. No test shares state with another.
 */
using Model.Entities;
using Model.Helpers;
using Model.Mock;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using Xunit;

namespace Model.Tests
{
    /// <summary>
    /// TotalBalanza sums opening and closing balances as absolute values and debits and credits as
    /// signed amounts.
    /// </summary>
    public class TotalBalanzaTests
    {
        [Fact]
        public void report_balances_add_as_absolute_values_and_movements_as_they_are()
        {
            var total = new TotalBalanza();

            // The first pair carries a negative opening and closing balance, so its sign must be
            // dropped by add.
            total.add(new SaldoInicialCuenta { SaldoInicial = -100m }, new SaldoFinalCuentas { Debito = 30m, Credito = 10m, SaldoFinal = -80m });
            total.add(new SaldoInicialCuenta { SaldoInicial = 50m }, new SaldoFinalCuentas { Debito = 5m, Credito = 0m, SaldoFinal = 55m });

            // Opening is |-100| + 50 = 150 and closing is |-80| + 55 = 135, while the movements
            // are plain sums: debits 30 + 5 = 35, credits 10 + 0 = 10.
            Assert.Equal(150m, total.SaldoInicial);
            Assert.Equal(35m, total.Debito);
            Assert.Equal(10m, total.Credito);
            Assert.Equal(135m, total.SaldoFinal);
        }

        [Fact]
        public void registers_add_opening_and_closing_only_for_natures_D_and_A()
        {
            // The amounts are text with a dot decimal, and the third register's nature is neither
            // D nor A.
            var registros = new List<RegistroBalanza>
            {
                new RegistroBalanza { Naturaleza = "D", Inicial = "-100.5", Debito = "20", Credito = "10", Final = "-90.5" },
                new RegistroBalanza { Naturaleza = "A", Inicial = "200", Debito = "0", Credito = "50", Final = "150" },
                new RegistroBalanza { Naturaleza = "X", Inicial = "999", Debito = "1", Credito = "2", Final = "998" },
            };
            var total = new TotalBalanza();

            // The method group binds to the add overload that takes a RegistroBalanza, called once
            // per register in list order.
            registros.ForEach(total.add);
            var balanza = new BalanzaConTotal(registros, total);

            // Only D and A count: opening 100.5 + 200 = 300.5 and closing 90.5 + 150 = 240.5,
            // leaving out the X register's 999 and 998.
            Assert.Equal(300.5m, balanza.Total.SaldoInicial);
            Assert.Equal(240.5m, balanza.Total.SaldoFinal);
            // Debits 20 + 0 + 1 = 21 and credits 10 + 50 + 2 = 62 include the X register, so
            // nature filters only the balances.
            Assert.Equal(21m, balanza.Total.Debito);
            Assert.Equal(62m, balanza.Total.Credito);
            // The wrapper keeps the very list it was given, not a copy.
            Assert.Same(registros, balanza.Registros);
        }

        [Fact]
        public void a_register_is_zero_only_when_all_its_amounts_are_zero()
        {
            Assert.True(new RegistroBalanza { Inicial = "0.0", Debito = "0.0", Credito = "0.0", Final = "0.0" }.IsZero);
            Assert.False(new RegistroBalanza { Inicial = "0.0", Debito = "0.0", Credito = "0.0", Final = "5.0" }.IsZero);
            // Debit and credit cancel here, yet the register is not zero, so each amount is tested
            // on its own rather than netted.
            Assert.False(new RegistroBalanza { Inicial = "0.0", Debito = "5.0", Credito = "5.0", Final = "0.0" }.IsZero);
        }
    }

    public class MockRepositoryTests
    {
        [Fact]
        public void choices_hold_the_months_the_last_six_years_and_the_send_types()
        {
            var months = new MockPeriodoMonthRepository().getAll().ToList();
            var years = new MockPeriodoYearRepository().getAll().Select(y => y.Valor);
            var envios = new MockItemEnvioBalanzaSatRepository().getAll().ToList();

            // Thirteen entries: a blank first choice with an empty number, then the months, so an
            // index equals its month number, written with two digits.
            Assert.Equal(13, months.Count);
            Assert.Equal("", months[0].NumberMes);
            Assert.Equal("Marzo", months[3].Valor);
            Assert.Equal("03", months[3].NumberMes);
            Assert.Equal("12", months[12].NumberMes);
            // The years depend on the clock: the current year minus five up to the current year,
            // ascending.
            Assert.Equal(Enumerable.Range(DateTime.Now.Year - 5, 6), years);
            Assert.Equal(new[] { "N", "C" }, envios.Select(e => e.Codigo));
            Assert.Equal(new[] { "Normal", "Complementaria" }, envios.Select(e => e.TipoEnvio));
        }

        [Fact]
        public void in_memory_accounts_and_users()
        {
            var qbRepository = new MockQBAccountRepository();
            // Any RFC gives the same 999 generated accounts.
            var qbAccounts = qbRepository.getAccounts("ANY010101AAA").ToList();
            var satAccounts = new MockSATAccountRepository().getAccounts().ToList();
            var usuarios = new MockUsuarioRepository();

            Assert.Equal(999, qbAccounts.Count);
            Assert.Equal("Cuenta QB-1", qbAccounts[0].AccountQB);
            // An unknown ListId falls back to the first account, and it is the same object the
            // list returned, so the repository hands out instances it keeps.
            Assert.Same(qbAccounts[0], qbRepository.getAccountBy(new CuentaAgrupada { ListId = "other" }));
            Assert.Equal(999, satAccounts.Count);
            Assert.Equal("Cuenta QB-999", satAccounts[998].AccountSat);
            // The user name must match case-sensitively, and a right name with a wrong password
            // fails.
            Assert.True(usuarios.isValid(new Usuario { UserName = "admin", Password = "123" }));
            Assert.False(usuarios.isValid(new Usuario { UserName = "Admin", Password = "123" }));
            Assert.False(usuarios.isValid(new Usuario { UserName = "system", Password = "1234" }));
        }
    }

    public class MyHelpersTests
    {
        [Fact]
        public void dates_are_cut_to_the_day_and_to_the_month_bounds()
        {
            // The time of day is set so the truncating helpers have something to cut.
            var date = new DateTime(2026, 3, 7, 13, 45, 10);

            Assert.Equal(new DateTime(2026, 3, 7), date.starDay());
            Assert.Equal(new DateTime(2026, 3, 1), date.startMonth());
            Assert.Equal(new DateTime(2026, 3, 31, 23, 59, 59), date.endMonth());
            // endMonth lands on the last second of the month's last day, so a leap-year February
            // ends on day 29 and a common one on day 28.
            Assert.Equal(new DateTime(2024, 2, 29, 23, 59, 59), new DateTime(2024, 2, 10).endMonth());
            Assert.Equal(new DateTime(2026, 2, 28, 23, 59, 59), new DateTime(2026, 2, 10).endMonth());
            // The day is not zero-padded and the month name is upper case.
            Assert.Equal("7 de MARZO", date.getCustomDate());
        }

        [Fact]
        public void amounts_are_rounded_and_formatted()
        {
            // The output depends on the thread's culture, so it is pinned here and put back in
            // finally so a failing assert cannot leave the culture changed for later tests.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // Rounded to two decimals; NaN gives "0" instead of text for NaN.
                Assert.Equal("3.14", 3.14159f.parseToFloatRound());
                Assert.Equal("0", float.NaN.parseToFloatRound());
                // Adds a dollar sign and thousands separator and keeps a single decimal; text that
                // is not a number gives "$0.0".
                Assert.Equal("$1,234.5", "1234.5".ToDecimalFormat());
                Assert.Equal("$0.0", "abc".ToDecimalFormat());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void typed_reads_fall_back_on_missing_empty_or_unparseable_columns()
        {
            // Columns added by name alone hold strings, so every helper below has to parse text;
            // the last column gets DBNull.
            var table = new DataTable();
            foreach (var column in new[] { "text", "number", "real", "flag", "word", "date", "zero", "time", "empty" })
                table.Columns.Add(column);
            // The date goes in as the text of DateTime.ToString in the running culture.
            table.Rows.Add("abc", "42", "2.5", "1", "True", new DateTime(2026, 3, 4, 10, 20, 30).ToString(), "0", "10:30", DBNull.Value);
            IDataReader reader = table.CreateDataReader();
            reader.Read();

            Assert.Equal("abc", reader.parseToString("text"));
            // A missing column gives an empty string rather than an exception.
            Assert.Equal("", reader.parseToString("missing"));
            Assert.Equal(42, reader.parseToInt("number"));
            Assert.Equal(7, reader.parseToInt("missing", 7));
            // Text that is not a number falls back to the given default, as a missing column does.
            Assert.Equal(7, reader.parseToInt("text", 7));
            Assert.Equal(1.5f, reader.parseToFloat("empty", 1.5f));
            Assert.Equal(2.5f, reader.parseToFloat("real"));
            Assert.Equal(2.5f, reader.parseToFloatOrNull("real"));
            // DBNull gives null here where parseToFloat gives its default.
            Assert.Null(reader.parseToFloatOrNull("empty"));
            Assert.True(reader.parseToBool("flag"));
            Assert.True(reader.parseToBool("word", true));
            Assert.True(reader.parseToBool("missing", true));
            Assert.Equal(new DateTime(2026, 3, 4, 10, 20, 30), reader.parseToDate("date"));
            // Both "0" and DBNull give DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, reader.parseToDate("zero"));
            Assert.Equal(DateTime.MinValue, reader.parseToDate("empty"));
            Assert.Equal(new TimeSpan(10, 30, 0), reader.parseToTimeSpan("time"));
            // The fallback is nine hours, not zero, for "0" as well as for DBNull.
            Assert.Equal(new TimeSpan(9, 0, 0), reader.parseToTimeSpan("zero"));
            Assert.Equal(new TimeSpan(9, 0, 0), reader.parseToTimeSpan("empty"));
        }
    }

    public class EmpresaTests
    {
        [Fact]
        public void each_change_raises_PropertyChanged_once_with_the_property_name()
        {
            var empresa = new Empresa();
            var events = new List<string>();
            // The handler checks the sender is the entity itself and records each property name.
            empresa.PropertyChanged += (sender, e) =>
            {
                Assert.Same(empresa, sender);
                events.Add(e.PropertyName);
            };

            empresa.Rfc = "EMP010101AAA";
            // Assigning the same value again raises nothing, and assigning null to a fresh
            // instance's Cuenta raises nothing either, so only a real change notifies.
            empresa.Rfc = "EMP010101AAA";
            empresa.File = "empresa.qbw";
            empresa.Cuenta = null;
            empresa.Nombre = "Empresa SA";

            // Exactly one event per changed property, in assignment order.
            Assert.Equal(new[] { "Rfc", "File", "Nombre" }, events);
        }
    }
}
