/*
 * Keeps one email row per customer in step with an incoming address. A value without an '@' is
 * ignored. Otherwise the customer's first email row is rewritten when its address differs, or a
 * new row is inserted when there is none. Changes are staged in the repository and committed only
 * by SaveChanges, which skips the commit if nothing was set.
 */
using System;
using System.Linq;

namespace BelraRel.SVData.DAL
{
    internal class EmailAddressDetailsInteractor
    {
        private readonly IEmailAddressRepository emailAddressRepository;

        private bool saveRequired;

        public EmailAddressDetailsInteractor(IEmailAddressRepository emailAddressRepository)
        {
            this.emailAddressRepository = emailAddressRepository;
            this.saveRequired = false;
        }

        internal void SaveChanges()
        {
            if (saveRequired)
            {
                SVStaticLogger.AddLogEntry("Commiting changes to email address table.", LogLevel.Debug);
                this.emailAddressRepository.SaveChanges();
            }
        }

        /// <summary>
        /// The email must not be null, since the check calls Contains on it; an empty string, as
        /// passed for existing customers, returns at once.
        /// </summary>
        internal void UpdateEmailAddressDetails(short customerId, String emailAddress)
        {
            // Only accepts valid email address
            if (!CheckValidEmailAddress(emailAddress))
            {
                return;
            }

            // Only uses first email address
            EmailAddressItem dbEmailAddress = emailAddressRepository.GetFirstByCustomerId(customerId);
            if (dbEmailAddress != null)
            {
                UpdateDetails(emailAddress, dbEmailAddress);
            }
            else
            {
                AddNewAddress(customerId, emailAddress);
            }

        }

        private void UpdateDetails(String emailAddress, EmailAddressItem dbEmailAddress)
        {
            SVStaticLogger.AddLogEntry(String.Format("Checking need to update email address for customer {0}.",
                                                 dbEmailAddress.CustomerId),
                                                  LogLevel.Debug);

            if (!CompareDetails(emailAddress, dbEmailAddress))
            {
                SVStaticLogger.AddLogEntry(String.Format("Updating email address for customer {0}.",
                                                 dbEmailAddress.CustomerId),
                                                  LogLevel.Debug);
                SetDetails(emailAddress, dbEmailAddress);
                emailAddressRepository.Update(dbEmailAddress); 
            }
        }

        /// <summary>
        /// This is an exact, case-sensitive match on the address only, so a change of letter case
        /// alone rewrites the row.
        /// </summary>
        private bool CompareDetails(String emailAddress, 
                                    EmailAddressItem dbEmailAddress)
        {
            return (emailAddress.Equals(dbEmailAddress.EmailTo)
                    );
        }

        /// <summary>
        /// Any written address is made active and not broadcast; WebAccess and OrderNotify keep
        /// their values, which are null on a new row.
        /// </summary>
        private void SetDetails(String emailAddress, EmailAddressItem dbEmailAddress)
        {
            dbEmailAddress.EmailTo = emailAddress;
            dbEmailAddress.Active = true;
            dbEmailAddress.Broadcast = false;
            saveRequired = true;
        }

        private void AddNewAddress(short customerId, String emailAddress)
        {
            EmailAddressItem dbEmailAddress = new EmailAddressItem();
            // CUSNUM is the key and is not generated by the database, so it is set before the
            // insert.
            dbEmailAddress.CustomerId = customerId;
            SetDetails(emailAddress, dbEmailAddress);
            emailAddressRepository.Insert(dbEmailAddress);
            SVStaticLogger.AddLogEntry(String.Format("Adding new email address database item for customer {0}.",
                                                 customerId),
                                                  LogLevel.Debug);
        }

        private bool CheckValidEmailAddress(String emailAddress)
        {
            return emailAddress.Contains("@");
        }
    }
}
