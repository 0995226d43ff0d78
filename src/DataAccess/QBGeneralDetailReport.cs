/*
 * Fetches a QuickBooks general ledger report for a date range and turns it into two lists of
 * account balances for a caller-supplied callback. getSaldosFromReport drives the flow: doRequest
 * opens a session, sends a single report query and closes the session. Two parsers then walk the
 * same report rows, one taking opening balances from data rows and the other taking closing
 * figures from subtotal rows. A failed or empty response gives a null report, which both parsers
 * turn into empty lists, while request exceptions and amount parse failures reach the caller.
 */
using Interop.QBFC13;
using Model.Entities;
using System;
using System.Collections.Generic;
namespace Model.DataAccess
{
    public class QBGeneralDetailReport
    {
        private SessionQB sessionQB;
        public QBGeneralDetailReport() { sessionQB = new SessionQB(); }
        /// <summary>
        /// setSaldos is called once, after both lists are built, with opening balances first and
        /// closing balances second; it is not called if the request or parsing throws.
        /// </summary>
        public void getSaldosFromReport(ParametrosBusqueda parametros, Action<List<SaldoInicialCuenta>, List<SaldoFinalCuentas>> setSaldos)
        {
            IReportRet reportRet = doRequest(parametros);
            List<SaldoInicialCuenta> saldosInicialesCuenta = getSaldosIniciales(reportRet);
            List<SaldoFinalCuentas> saldosFinalesCuentas = getSaldosFinales(reportRet);
            setSaldos(saldosInicialesCuenta, saldosFinalesCuentas);
        }
        private IReportRet doRequest(ParametrosBusqueda parametros)
        {
            IReportRet reportRet = null;
            try
            {

                // Opens a fresh session for this one request. The finally block closes it whether
                // the request succeeds or throws, and exceptions are logged and rethrown.
                sessionQB.initSession();
                IMsgSetRequest msg = sessionQB.RespuestaMsgSet;

                IGeneralDetailReportQuery generalDetailReportQuery = msg.AppendGeneralDetailReportQueryRq();
                // Requests debit, credit and running-balance columns, with open balances computed
                // as of the report end date, over the From to To period of the parameters.
                generalDetailReportQuery.ReportOpenBalanceAsOf.SetValue(ENReportOpenBalanceAsOf.robaoReportEndDate);
                generalDetailReportQuery.DisplayReport.SetValue(true);
                generalDetailReportQuery.IncludeColumnList.Add(ENIncludeColumn.icDebit);
                generalDetailReportQuery.IncludeColumnList.Add(ENIncludeColumn.icCredit);
                generalDetailReportQuery.IncludeColumnList.Add(ENIncludeColumn.icRunningBalance);
                generalDetailReportQuery.ORReportPeriod.ReportPeriod.FromReportDate.SetValue(parametros.From);
                generalDetailReportQuery.ORReportPeriod.ReportPeriod.ToReportDate.SetValue(parametros.To);
                generalDetailReportQuery.GeneralDetailReportType.SetValue(ENGeneralDetailReportType.gdrtGeneralLedger);
                IMsgSetResponse responseMsgSet = sessionQB.SessionManager.DoRequests(msg);

                // Only the first response is examined; a nonzero status code leaves reportRet
                // null, which the parsers treat as an empty report.
                if (responseMsgSet.ResponseList.Count > 0)
                {
                    IResponse response = responseMsgSet.ResponseList.GetAt(0);
                    string responseStatus = response.StatusMessage;
                    System.Console.WriteLine(responseStatus);

                    if (response.StatusCode == 0)
                    {
                        reportRet = (IReportRet)response.Detail;
                    }
                }
            }
            catch (Exception ex) { System.Console.WriteLine(ex.ToString()); throw; }
            finally { sessionQB.closeQB(); }
            return reportRet;
        }
        private List<SaldoInicialCuenta> getSaldosIniciales(IReportRet reportBalanza)
        {
            List<SaldoInicialCuenta> saldoInicialCuentas = new List<SaldoInicialCuenta>();
            // The null-conditional sends a null report straight to the empty list.
            if (reportBalanza?.ReportData.ORReportDataList != null)
            {
                for (int i = 0; i < reportBalanza.ReportData.ORReportDataList.Count; i++)
                {
                    SaldoInicialCuenta balanzaComprobacion = new SaldoInicialCuenta();
                    IORReportData lstData = reportBalanza.ReportData.ORReportDataList.GetAt(i);
                    if (lstData != null)
                    {
                        if (lstData.DataRow != null)
                        {
                            if (lstData.DataRow.RowData != null)
                            {
                                IColData col;
                                col = lstData.DataRow.ColDataList.GetAt(0);
                                // Rows whose first column is not colID 1 are skipped and produce
                                // no entry.
                                if (col.colID.GetValue() == 1)
                                {

                                    for (int lstDataItem = 0; lstDataItem < lstData.DataRow.ColDataList.Count; lstDataItem++)
                                    {
                                        col = lstData.DataRow.ColDataList.GetAt(lstDataItem);
                                        // Columns with no value are skipped, so a row lacking
                                        // colID 4 leaves SaldoInicial unset.
                                        if (col.value.GetValue() != null)
                                        {
                                            int colId = col.colID.GetValue();
                                            string colValue = col.value.GetValue();


                                            // colID 1 gives the account name and colID 4 the
                                            // opening balance; for example, values "Caja" and
                                            // "1500.00" yield CuentaNombre "Caja" and SaldoInicial
                                            // 1500.00. Decimal.Parse uses the current culture and
                                            // throws on text it cannot read.
                                            if (colId == 1)
                                                balanzaComprobacion.CuentaNombre = colValue;

                                            if (colId == 4)
                                                balanzaComprobacion.SaldoInicial = Decimal.Parse(colValue);


                                        }

                                    }
                                    saldoInicialCuentas.Add(balanzaComprobacion);
                                }

                            }
                        }
                    }
                }
            }
            return saldoInicialCuentas;
        }
        /// <summary>
        /// Works like getSaldosIniciales but reads SubtotalRow instead of DataRow, with the same
        /// colID 1 filter on the first column.
        /// </summary>
        private List<SaldoFinalCuentas> getSaldosFinales(IReportRet reportBalanza)
        {
            List<SaldoFinalCuentas> saldoFinalCuentas = new List<SaldoFinalCuentas>();
            if (reportBalanza?.ReportData.ORReportDataList != null)
            {
                for (int i = 0; i < reportBalanza.ReportData.ORReportDataList.Count; i++)
                {
                    SaldoFinalCuentas balanzaComprobacion = new SaldoFinalCuentas();
                    IORReportData lstData = reportBalanza.ReportData.ORReportDataList.GetAt(i);
                    if (lstData != null)
                    {
                        if (lstData.SubtotalRow != null)
                        {
                            if (lstData.SubtotalRow.RowData != null)
                            {
                                IColData col;
                                col = lstData.SubtotalRow.ColDataList.GetAt(0);
                                if (col.colID.GetValue() == 1)
                                {
                                    for (int lstDataItem = 0; lstDataItem < lstData.SubtotalRow.ColDataList.Count; lstDataItem++)
                                    {
                                        col = lstData.SubtotalRow.ColDataList.GetAt(lstDataItem);
                                        if (col.value.GetValue() != null)
                                        {
                                            int colId = col.colID.GetValue();
                                            string colValue = col.value.GetValue();
                                            // colID 1 maps to NombreCuenta, 2 to Debito, 3 to
                                            // Credito and 4 to SaldoFinal; each numeric text goes
                                            // through Decimal.Parse and throws if it cannot be
                                            // read.
                                            if (colId == 1)
                                                balanzaComprobacion.NombreCuenta = colValue;

                                            if (colId == 2)
                                                balanzaComprobacion.Debito = Decimal.Parse(colValue);

                                            if (colId == 3)
                                                balanzaComprobacion.Credito = Decimal.Parse(colValue);

                                            if (colId == 4)
                                                balanzaComprobacion.SaldoFinal = Decimal.Parse(colValue);                                                                                        
                                        }
                                    }

                                    // An entry is added even when only the name column had a
                                    // value, leaving the amounts unset.
                                    saldoFinalCuentas.Add(balanzaComprobacion);
                                }
                            }
                        }
                    }
                }
            }
            return saldoFinalCuentas;
        }

    }
}
