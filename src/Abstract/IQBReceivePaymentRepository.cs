/*
 * Contract for listing QBReceivePayment records dated within a from–to range.
 */
using Model.Entities;
using System;
using System.Collections.Generic;

namespace Model.Abstract
{
    public interface IQBReceivePaymentRepository
    {
        IEnumerable<QBReceivePayment> getBy(DateTime from, DateTime to);
    }
}
