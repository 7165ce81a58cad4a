/*
 * Exposes customer address rows through the generic repository base, adding no queries of its own.
 */
namespace BelraRel.SVData.DAL
{
    internal class CustomerAddressRepository : GenericRepository<CustomerAddressItem>, ICustomerAddressRepository
    {
        public CustomerAddressRepository(SolnoRenDbContext db)
            : base(db)
        { }
    }
}
