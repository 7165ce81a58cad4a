/*
 * Looks up email address rows by customer id, and GetFirstByCustomerId reuses that list query and
 * returns its first element, or null when there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelraRel.SVData.DAL
{
    internal class EmailAddressRepository : GenericRepository<EmailAddressItem>, IEmailAddressRepository
    {
        public EmailAddressRepository(SolnoRenDbContext db)
            : base(db)
        { }

        public IList<EmailAddressItem> GetByCustomerId(short customerId)
        {
            // Everyone should have one.
            return AsQueryable().Where(x => x.CustomerId == customerId).ToList();
        }

        public EmailAddressItem GetFirstByCustomerId(short customerId)
        {
            // If there's none, return null.

            var customerList = GetByCustomerId(customerId);

            if (customerList.Count() > 0)
            {
                // The query applies no ordering, so when a customer has several rows, which one is
                // first depends on the order the database returns.
                return customerList[0];
            }

            return null;
        }
    }
}
