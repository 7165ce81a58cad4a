/*
 * Repository for customer address rows; it adds nothing to the generic operations.
 */
namespace BelraRel.SVData.DAL
{
    internal interface ICustomerAddressRepository : IGenericRepository<CustomerAddressItem>
    {
    }
}
