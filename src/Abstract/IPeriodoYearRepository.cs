/*
 * Contract whose one member lists PeriodoYear records.
 */
using Model.Entities;
using System.Collections.Generic;

namespace Model.Abstract
{
    public interface IPeriodoYearRepository
    {
        IEnumerable<PeriodoYear> getAll();
    }
}
