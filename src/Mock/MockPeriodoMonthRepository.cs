/*
 * Supplies month choices from a fixed in-memory list, built once in the constructor and returned
 * as the same instance by every getAll call.
 */
using Model.Abstract;
using Model.Entities;
using System.Collections.Generic;

namespace Model.Mock
{
    public class MockPeriodoMonthRepository : IPeriodoMonthRepository
    {
        private List<PeriodoMonth> periodos;

        public MockPeriodoMonthRepository()
        {
            periodos = new List<PeriodoMonth>();
            createPeriodo();
        }

        private void createPeriodo() 
        {
            // Index 0 holds an entry labelled "Periodo" with an empty month number, ahead of the
            // twelve months, so the list has 13 items and month N sits at index N. Month numbers
            // are two-digit text, such as "03", the same shape ParametrosReporteBalanza.Month
            // produces.
            periodos.Add(new PeriodoMonth("Periodo", ""));
            periodos.Add(new PeriodoMonth("Enero", "01"));
            periodos.Add(new PeriodoMonth("Febrero", "02"));
            periodos.Add(new PeriodoMonth("Marzo", "03"));
            periodos.Add(new PeriodoMonth("Abril", "04"));
            periodos.Add(new PeriodoMonth("Mayo", "05"));
            periodos.Add(new PeriodoMonth("Junio", "06"));
            periodos.Add(new PeriodoMonth("Julio", "07"));
            periodos.Add(new PeriodoMonth("Agosto", "08"));
            periodos.Add(new PeriodoMonth("Septiembre", "09"));
            periodos.Add(new PeriodoMonth("Octubre", "10"));
            periodos.Add(new PeriodoMonth("Noviembre", "11"));
            periodos.Add(new PeriodoMonth("Diciembre", "12"));
        }

        public IEnumerable<PeriodoMonth> getAll()
        {
            return periodos;
        }
    }
}
