/*
 * Keeps a customer's row in the address table in step with that customer's own record. For each
 * customer passed in, it looks up the address row by customer id. It rewrites that row only when a
 * copied field differs, or inserts a new row when none exists. Changes are only staged in the
 * repository and flagged in saveRequired. Nothing reaches the database until SaveChanges is
 * called, after the whole batch has been processed.
 */
using System;
using BelraRel.SVData.DAL;

namespace BelraRel.SVData.DAL
{
    internal class CustomerAddressDetailsInteractor
    {
        private readonly ICustomerAddressRepository customerAddressRepository;

        /// <summary>
        /// Set once any row has been changed or added; while it is false, SaveChanges skips the
        /// repository commit.
        /// </summary>
        private bool saveRequired;

        public CustomerAddressDetailsInteractor(ICustomerAddressRepository customerAddressRepository)
        {
            this.customerAddressRepository = customerAddressRepository;
            this.saveRequired = false;
        }

        internal void SaveChanges()
        {
            if (saveRequired)
            {
                SVStaticLogger.AddLogEntry("Commiting changes to customer address table.", LogLevel.Debug);
                this.customerAddressRepository.SaveChanges();
            }
        }

        /// <summary>
        /// The lookup uses the primary key, which is the customer's CustomerId (CUSNUM), so each
        /// customer has at most one address row.
        /// </summary>
        internal void UpdateCustomerAddressDetails(CustomerItem dbCustomer)
        {
            CustomerAddressItem dbCustomerAddress = customerAddressRepository.GetById(dbCustomer.CustomerId);

            if (dbCustomerAddress != null)
            {
                UpdateDetails(dbCustomer, dbCustomerAddress);
            }
            else
            {
                AddNewAddress(dbCustomer);
            }

        }

        private void UpdateDetails(CustomerItem dbCustomer, CustomerAddressItem dbCustomerAddress)
        {
            SVStaticLogger.AddLogEntry(String.Format("Checking need to update address database for customer {0}.",
                                                 dbCustomer.CustomerId),
                                                  LogLevel.Debug);
            if (!CompareDetails(dbCustomer, dbCustomerAddress))
            {
                SVStaticLogger.AddLogEntry(String.Format("Updating address database for customer {0}.",
                                                 dbCustomer.CustomerId),
                                                  LogLevel.Debug);
                SetDetails(dbCustomer, dbCustomerAddress);
                customerAddressRepository.Update(dbCustomerAddress);
            }
        }

        /// <summary>
        /// Returns true only when all eight copied fields match exactly. The customer fields map
        /// across with a shift: ADRX goes to AddressLine2, AddressLine2 to Suburb and AddressLine3
        /// to City. This pairing must match SetDetails, or a freshly written row would still
        /// compare as different.
        /// </summary>
        private bool CompareDetails(CustomerItem dbCustomer, CustomerAddressItem dbCustomerAddress)
        {
            return (dbCustomer.NAME.Equals(dbCustomerAddress.Name)
                   && dbCustomer.AddressLine1.Equals(dbCustomerAddress.AddressLine1)
                   && dbCustomer.ADRX.Equals(dbCustomerAddress.AddressLine2)
                   && dbCustomer.AddressLine2.Equals(dbCustomerAddress.Suburb)
                   && dbCustomer.AddressLine3.Equals(dbCustomerAddress.City)
                   && dbCustomer.STATE.Equals(dbCustomerAddress.State)
                   && dbCustomer.ZIP1.Equals(dbCustomerAddress.Postcode)
                   && dbCustomer.ABN.Equals(dbCustomerAddress.ABN));
        }

        /// <summary>
        /// Copies the same field pairs that CompareDetails checks and marks the interactor as
        /// needing a save; both updates and new rows go through here.
        /// </summary>
        private void SetDetails(CustomerItem dbCustomer, CustomerAddressItem dbCustomerAddress)
        {
            dbCustomerAddress.Name = dbCustomer.NAME;
            dbCustomerAddress.AddressLine1 = dbCustomer.AddressLine1;
            dbCustomerAddress.AddressLine2 = dbCustomer.ADRX;
            dbCustomerAddress.Suburb = dbCustomer.AddressLine2;
            dbCustomerAddress.City = dbCustomer.AddressLine3;
            dbCustomerAddress.State = dbCustomer.STATE;
            dbCustomerAddress.Postcode = dbCustomer.ZIP1;
            dbCustomerAddress.ABN = dbCustomer.ABN;
            saveRequired = true;
        }

        private void AddNewAddress(CustomerItem dbCustomer)
        {
            CustomerAddressItem dbCustomerAddress = new CustomerAddressItem();
            // The key column is not database-generated, so the new row must take the customer's id
            // before it is inserted.
            dbCustomerAddress.CustomerId = dbCustomer.CustomerId;
            SetDetails(dbCustomer, dbCustomerAddress);
            customerAddressRepository.Insert(dbCustomerAddress);
            SVStaticLogger.AddLogEntry(String.Format("Adding new address database item for customer {0}.",
                                                 dbCustomer.CustomerId),
                                                  LogLevel.Debug);
        }
    }
}
