using System;
using System.Collections.Generic;
using System.Linq;

namespace BelraRel.SVData.DAL
{
    /// <summary>
    /// Customer queries beyond the GenericRepository basics.
    /// </summary>
    internal class CustomerRepository : GenericRepository<CustomerItem>, ICustomerRepository
    {
        public CustomerRepository(SolnoRenDbContext db)
            : base(db)
        { }

        /// <summary>
        /// Returns all matches, since LionId is not a key and nothing here prevents duplicates.
        /// </summary>
        public IList<CustomerItem> GetByLionId(int lionCustomerCode)
        {
            // Rarely more than 1 row, if ever, returned.
            return AsQueryable().Where(x => x.LionId == lionCustomerCode).ToList();
        }

        /// <summary>
        /// Returns the free number just above the highest id in use, or the gap closest to it.
        /// Example: ids {1, 2, 5} give 6; {9998, 9999} give 9997; an empty table gives 9999.
        /// Returns -1 when all of 1 to 9999 are used. Duplicates give a difference of 0 and are
        /// skipped. Unsaved ids are included so two new customers in one session don't get the same
        /// number.
        /// </summary>
        public short GetNextAvailableCustomerCode(IList<short> unsavedAdditionalCustomerIds)
        {
            // We'll look for Gaps in the numbering 
           
            // Get the current list.
            var customerIds = context.Customers.Select(a => a.CustomerId).ToList();
            
            // Add on any newly added/unsaved ones.
            customerIds.AddRange(unsavedAdditionalCustomerIds);

            // Sort the entire list.
            customerIds.Sort();

            // Starts one past the maximum so that 9999 counts as free when it is unused.
            var previousId = (short)(CustomerItem.MAX_SolnoRenCustomerId + 1);
            // Walks the sorted list from the top down, so the highest gap wins.
            for(var i = customerIds.Count() - 1; i >= 0; i--)
            {
                var thisId = customerIds[i];

                var diff = previousId - thisId;

                if (diff > 1)
                    return (short)(thisId + 1);

                previousId = thisId;
            }

            // Room left below the lowest id in use.
            if (previousId > CustomerItem.MIN_SolnoRenCustomerId)
                return (short)(previousId - 1);

            // We exhausted our list?
            return -1;            
        }

    }
}
