/*
 * Example of the library's use: stores CFDI files for a period and lists what is stored for it,
 * then lists that month's checks from QuickBooks (here the stand-in's company file that
 * QB_COMPANY_FILE names). The database is the one of App.config's connection string "MySql".
 */
using Model.DataAccess;
using Model.Helpers;
using Model.Services;
using System;
using System.Linq;

namespace Example
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: Example.exe YEAR MONTH CFDI.xml [CFDI.xml ...]");
                return 2;
            }
            var periodo = new DateTime(int.Parse(args[0]), int.Parse(args[1]), 1);
            var service = CfdiServices.getInstance();
            foreach (var cfdi in service.getFromPaths(args.Skip(2)))
                service.save(cfdi, periodo);

            Console.WriteLine("Invoices stored for {0:yyyy-MM}:", periodo);
            foreach (var cfdi in service.getSavedFrom(periodo))
                Console.WriteLine("  {0}  {1} {2}  {3:0.00}", cfdi.UUID, cfdi.RfcEmisor, cfdi.NombreEmisor, cfdi.Total);

            Console.WriteLine("Checks of {0:yyyy-MM}:", periodo);
            foreach (var check in new QBCheckRepository().getBy(periodo, periodo.endMonth()))
                Console.WriteLine("  {0:yyyy-MM-dd}  {1}  {2:0.00} {3}  {4}", check.TxnDate, check.RefNumber, check.TotalAmount, check.CurrencyRef, check.Memo);
            return 0;
        }
    }
}
