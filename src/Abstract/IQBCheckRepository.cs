/*
 * Contract for listing QBCheck records dated within a range.
 */
using Model.Entities;
using System;
using System.Collections.Generic;

namespace Model.Abstract
{
    public interface IQBCheckRepository
    {
        IEnumerable<QBCheck> getBy(DateTime from, DateTime to);
    }
}
