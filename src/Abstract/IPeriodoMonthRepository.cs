/*
 * Contract whose one member lists PeriodoMonth records.
 */
using Model.Entities;
using System.Collections.Generic;

namespace Model.Abstract
{
    public interface IPeriodoMonthRepository
    {
        IEnumerable<PeriodoMonth> getAll();
    }
}
