/*
 * Contract for listing QBRecordDeposit records dated within a range.
 */
using Model.Entities;
using System;
using System.Collections.Generic;

namespace Model.Abstract
{
    public interface IQBRecordDepositRepository
    {
        IEnumerable<QBRecordDeposit> getBy(DateTime from, DateTime to);
    }
}
