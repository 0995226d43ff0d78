using Model.Abstract;
using Model.Entities;

namespace Model.Concrete
{
    public partial class SqlQBReceivePaymentRepository : IQBReceivePaymentRepository
    {
    }
}
