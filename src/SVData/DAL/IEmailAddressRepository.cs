using System.Collections.Generic;

namespace BelraRel.SVData.DAL
{
    /// <summary>
    /// Repository for the e-mail table keyed by customer number.
    /// </summary>
    internal interface IEmailAddressRepository : IGenericRepository<EmailAddressItem>
    {
        IList<EmailAddressItem> GetByCustomerId(short customerId);
        EmailAddressItem GetFirstByCustomerId(short customerId);
    }
}
