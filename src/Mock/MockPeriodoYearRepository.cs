/*
 * Lists the current year and the five years before it, reading the clock once at construction.
 */
using Model.Abstract;
using Model.Entities;
using System;
using System.Collections.Generic;

namespace Model.Mock
{
    public class MockPeriodoYearRepository : IPeriodoYearRepository
    {
        public List<PeriodoYear> periodos;

        public MockPeriodoYearRepository()
        {
            periodos = new List<PeriodoYear>();
            createPeriodo();
        }

        private void createPeriodo() 
        {
            int yearActual = DateTime.Now.Year;
            int yearAgo = yearActual - 5;

            // The bounds are inclusive, which gives six entries: a current year Y yields Y-5
            // through Y in ascending order.
            for (int i = yearAgo; i <= yearActual; i++)
            {
                periodos.Add(new PeriodoYear(i));
            }
        }
        public IEnumerable<PeriodoYear> getAll()
        {
            return periodos;
        }
    }
}
