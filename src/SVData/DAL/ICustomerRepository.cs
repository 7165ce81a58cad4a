using System.Collections.Generic;

namespace BelraRel.SVData.DAL
{
    /// <summary>
    /// Repository for the customer table, with the lookups the key customer sync needs.
    /// </summary>
    internal interface ICustomerRepository : IGenericRepository<CustomerItem>
    {
        IList<CustomerItem> GetByLionId(int lionCustomerCode);
        short GetNextAvailableCustomerCode(IList<short> unsavedAdditionalCustomerIds);
    }
}
