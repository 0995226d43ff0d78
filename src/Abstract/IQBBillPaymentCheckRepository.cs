/*
 * Contract for listing QBBillPaymentCheck records dated within a from–to range.
 */
using Model.Entities;
using System;
using System.Collections.Generic;

namespace Model.Abstract
{
    public interface IQBBillPaymentCheckRepository
    {
        IEnumerable<QBBillPaymentCheck> getBy(DateTime from, DateTime to);
    }
}
