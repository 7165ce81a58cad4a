/*
 * Brings a batch of KeyCustomer records into the customer table and its dependent address, email
 * and change-log tables. UpdateKeyCustomerDetails runs two passes. The first updates or inserts
 * customer rows and commits them. The second re-reads each customer by Lion id and updates its
 * address and email rows before committing those tables. Incoming values are normalised the same
 * way for comparing and for writing, so an unchanged customer is not rewritten.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Validation;
using System.Linq;
using Lion.DataServices.Security;
using BelraRel.SVData.DAL;
using NortaVia.LionSVWebServices;
using BelraRel.SVData;

namespace BelraRel.SVData.DAL
{
    internal class CustomerDetailsInteractor 
    {
        private readonly ICustomerRepository customerRepository;
        private readonly CustomerAddressDetailsInteractor customerAddressDetailsInteractor;
        private readonly EmailAddressDetailsInteractor emailAddressDetailsInteractor;
        private readonly WebComLogInteractor webComLogInteractor;

        /// <summary>
        /// Customer numbers given to new customers in this batch but not yet saved; each call to
        /// GetNextAvailableCustomerCode receives them, and they are cleared once the customer table
        /// is committed.
        /// </summary>
        private IList<short> unsavedAdditionalCustomerIds;

        private bool saveRequired;

        private IList<String> validAddressStates;

        /// <summary>
        /// Running totals returned by UpdateKeyCustomerDetails; they are not reset between calls,
        /// so a second call on the same instance returns the sum over both batches.
        /// </summary>
        private int customerAddedCount;
        private int customerUpdateCount;

        public CustomerDetailsInteractor(ICustomerRepository customerRepository,
                                         ICustomerAddressRepository customerAddressRepository,
                                         IEmailAddressRepository emailAddressRepository,
                                         IWebComLogRepository webComLogRepository)
        {
            this.customerRepository = customerRepository;
            this.customerAddressDetailsInteractor = new CustomerAddressDetailsInteractor(customerAddressRepository);
            this.emailAddressDetailsInteractor = new EmailAddressDetailsInteractor(emailAddressRepository);
            this.webComLogInteractor = new WebComLogInteractor(webComLogRepository);
            this.unsavedAdditionalCustomerIds = new List<short>();
            this.saveRequired = false;
            this.validAddressStates = new List<String> { "ACT", "NSW", "NT", "QLD", "SA", "TAS", "VIC", "WA" };
            this.customerAddedCount = 0;
            this.customerUpdateCount = 0;
        }

        /// <summary>
        /// Clears the reserved numbers even when nothing was saved, so the next batch starts with
        /// an empty list.
        /// </summary>
        private void SaveChanges()
        {
            if (saveRequired)
            {
                SVStaticLogger.AddLogEntry("Commiting changes to customer table.", LogLevel.Debug);
                this.customerRepository.SaveChanges();
            }
            unsavedAdditionalCustomerIds.Clear();
        }

        /// <summary>
        /// Commits the address, email and change-log tables in that order; the address and email
        /// interactors skip their commit when they changed nothing.
        /// </summary>
        private void SaveChangesFK()
        {
            customerAddressDetailsInteractor.SaveChanges();
            emailAddressDetailsInteractor.SaveChanges();
            webComLogInteractor.SaveChanges();
        }

        /// <summary>
        /// Returns customers added plus customers updated, not the number processed. For example,
        /// 10 records of which 2 are new and 3 changed return 5 on a fresh instance. The customer
        /// commit comes before the second pass, which re-queries each customer from the repository.
        /// </summary>
        public int UpdateKeyCustomerDetails(KeyCustomer[] keyCustomers)
        {
            SVStaticLogger.AddLogEntry(String.Format("Processing details for {0} customers.", keyCustomers.Count()), LogLevel.Information);

            IList<CustomerItem> dbCustomers;

            foreach (KeyCustomer keyCustomer in keyCustomers)
            {
                // Check for customer in DB
                dbCustomers = customerRepository.GetByLionId(int.Parse(keyCustomer.NFCustomerNumber));
                if (dbCustomers.Count() > 0)
                {
                    UpdateKeyCustomer(keyCustomer, dbCustomers);
                }
                else
                {
                    // AddKeyCustomer returns null when no free customer number was found; that
                    // customer is logged as an error and skipped.
                    CustomerItem newItem = AddKeyCustomer(keyCustomer);
                    if (newItem != null)
                    {
                        dbCustomers.Add(newItem);
                    }
                }
            }

            SaveChanges();
            UpdateKeyCustomerDetailsFK(keyCustomers);
            
            return customerAddedCount + customerUpdateCount;
        }

        public void UpdateKeyCustomerDetailsFK(KeyCustomer[] keyCustomers)
        {
            IList<CustomerItem> dbCustomers;

            foreach (KeyCustomer keyCustomer in keyCustomers)
            {
                // Check for customer in DB
                dbCustomers = customerRepository.GetByLionId(int.Parse(keyCustomer.NFCustomerNumber));
                if (dbCustomers.Count() > 0)
                {
                    foreach (CustomerItem dbCustomer in dbCustomers)
                    {
                        customerAddressDetailsInteractor.UpdateCustomerAddressDetails(dbCustomer);
                        // For existing customers the email is empty here, because
                        // UpdateKeyCustomer cleared it, so only newly added customers have their
                        // email written.
                        emailAddressDetailsInteractor.UpdateEmailAddressDetails(dbCustomer.CustomerId, keyCustomer.Email);
                    }
                }
            }

            SaveChangesFK();
        }

        /// <summary>
        /// Clearing Email changes the caller's array element, which the second pass reads later. An
        /// empty string fails the email check there, so the stored email row is left alone. Every
        /// matching row is updated, even when several share one Lion id.
        /// </summary>
        private void UpdateKeyCustomer(KeyCustomer keyCustomer, IEnumerable<CustomerItem> dbCustomers)
        {
            // Email is never updated for existing customers
            keyCustomer.Email = "";

            if (dbCustomers.Count() > 1)
            {
                SVStaticLogger.AddLogEntry(String.Format("Warning: Multiple customers detected for customer account {0}. Count = {1}",
                                             keyCustomer.NFCustomerNumber, dbCustomers.Count()), LogLevel.Warning);
            }

            foreach (CustomerItem dbCustomer in dbCustomers)
            {
                UpdateKeyCustomer(keyCustomer, dbCustomer);
            }
        }

        private void UpdateKeyCustomer(KeyCustomer keyCustomer, CustomerItem dbCustomer)
        {
            SVStaticLogger.AddLogEntry(String.Format("Checking need to update details for customer {0} - {1}.",
                                                 dbCustomer.CustomerId, dbCustomer.LionId),
                                                  LogLevel.Debug);
            if (!CompareCustomerDetails(keyCustomer, dbCustomer))
            {
                SVStaticLogger.AddLogEntry(String.Format("Updating details for customer {0} - {1} - {2}.",
                                                 dbCustomer.CustomerId, dbCustomer.LionId, dbCustomer.NAME),
                                                  LogLevel.Information);
                SetCustomerDetails(keyCustomer, dbCustomer, false);
                customerRepository.Update(dbCustomer);
                customerUpdateCount++;
            }
        }


        /// <summary>
        /// Compares each stored field with the value SetCustomerDetails would write, using the same
        /// normalisers, so a record just written compares equal. Phone, fax, mobile and contact are
        /// not compared, because they are set only for new customers. GRP is compared with the
        /// group derived from the incoming cleansed flag, so a change of that flag alone triggers
        /// an update.
        /// </summary>
        private bool CompareCustomerDetails(KeyCustomer keyCustomer, CustomerItem dbCustomer)
        {
            String cleansedVal = GetCleansedValue(keyCustomer.Cleansed);

            // Compare values
            if (CompareStringValues(dbCustomer.NAME, keyCustomer.Name)
                && CompareStringValues(dbCustomer.AddressLine1, keyCustomer.Street1)
                && CompareStringValues(dbCustomer.ADRX, keyCustomer.Street2)
                && CompareStringValues(dbCustomer.AddressLine2, keyCustomer.Suburb)
                && CompareStringValues(dbCustomer.AddressLine3, keyCustomer.City)
                && CompareStringValues(dbCustomer.STATE, GetAddressStateValue(keyCustomer.State), true)
                && CompareStringValues(dbCustomer.DWSEND, cleansedVal)
                && CompareStringValues(dbCustomer.ZIP1, keyCustomer.PostCode)
                && CompareStringValues(dbCustomer.ABN, keyCustomer.VatRegNo)
                && dbCustomer.SellPriceLine == (short)GetIntValue(keyCustomer.SVPriceLine, 99)
                && dbCustomer.ORDERBLOCK == GetBoolValue(keyCustomer.Blocked)
                && dbCustomer.REBCODE == (short)GetIntValue(keyCustomer.SVRebateCategory, 0)
                && CompareStringValues(dbCustomer.GRP, GetCustomerGroup(cleansedVal, dbCustomer.GRP)))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Writes the normalised incoming values onto the entity, marks the customer table for
        /// saving and records a change-log entry. newCustomer is true only from AddKeyCustomer, so
        /// contact details of existing customers are not overwritten here.
        /// </summary>
        private void SetCustomerDetails(KeyCustomer keyCustomer, CustomerItem dbCustomer, bool newCustomer)
        {
            // These fields are always updated
            dbCustomer.NAME = keyCustomer.Name;
            dbCustomer.AddressLine1 = keyCustomer.Street1;
            dbCustomer.ADRX = keyCustomer.Street2;
            dbCustomer.AddressLine2 = keyCustomer.Suburb;
            dbCustomer.AddressLine3 = keyCustomer.City;
            dbCustomer.STATE = GetAddressStateValue(keyCustomer.State);
            dbCustomer.DWSEND = GetCleansedValue(keyCustomer.Cleansed);
            dbCustomer.ZIP1 = keyCustomer.PostCode;
            dbCustomer.ABN = keyCustomer.VatRegNo;
            dbCustomer.SellPriceLine = (short)GetIntValue(keyCustomer.SVPriceLine, 99);
            dbCustomer.ORDERBLOCK = GetBoolValue(keyCustomer.Blocked);
            dbCustomer.REBCODE = (short)GetIntValue(keyCustomer.SVRebateCategory, 0);

            // Must follow the DWSEND line, because the group is derived from the cleansed value
            // just stored. With cleansed "y", DWSEND becomes "Y" and a group of "ZZZZ" or empty
            // becomes "99". With any other flag, DWSEND is empty and the group becomes "ZZZZ".
            dbCustomer.GRP = GetCustomerGroup(dbCustomer.DWSEND, dbCustomer.GRP);

            if (newCustomer)
            {
                // These fields are only set for new customers
                dbCustomer.PhoneNumber = keyCustomer.Phone;
                dbCustomer.FaxNumber = keyCustomer.Fax;
                dbCustomer.MOBILE = keyCustomer.Mobile;
                dbCustomer.CON = keyCustomer.ContactName;
            }

            saveRequired = true;
            webComLogInteractor.LogCustomerChanges(dbCustomer, newCustomer);
        }

        /// <summary>
        /// Reserves a customer number, then creates, stages and returns the new row. If the
        /// repository gives a number of zero or less, it logs an error and returns null instead.
        /// </summary>
        private CustomerItem AddKeyCustomer(KeyCustomer keyCustomer)
        {
            CustomerItem dbCustomer = null;

            // Validate we can add new records - we need to reserve out a customer number
            short customerNumber = customerRepository.GetNextAvailableCustomerCode(unsavedAdditionalCustomerIds);
            if (customerNumber > 0)
            {
                SVStaticLogger.AddLogEntry(String.Format("New customer added {0} - {1} - {2}.",
                                                 customerNumber, keyCustomer.NFCustomerNumber, keyCustomer.Name),
                                                  LogLevel.Information);

                dbCustomer = CustomerItem.CreateNewItem(customerNumber, int.Parse(keyCustomer.NFCustomerNumber));
                // Keep track of customer numbers we will use for new records before we add and save them
                unsavedAdditionalCustomerIds.Add(customerNumber);

                SetCustomerDetails(keyCustomer, dbCustomer, true);
                customerRepository.Insert(dbCustomer);
                customerAddedCount++;
            }
            else
            {
                SVStaticLogger.AddLogEntry(String.Format("Error - Unable to find new customer number for {0} - {1}.",
                                                keyCustomer.NFCustomerNumber, keyCustomer.Name), LogLevel.Error);
                webComLogInteractor.LogCustomerChangesError(keyCustomer);
            }

            return dbCustomer;
        }

        /// <summary>
        /// Upper-cases the code before checking it, so "nsw" becomes "NSW"; an unknown code such as
        /// "XX" is logged and replaced by ACT. The input must not be null.
        /// </summary>
        private String GetAddressStateValue(String addressState)
        {
            addressState = addressState.ToUpper();

            if (validAddressStates.Contains(addressState))
            {
                return addressState;
            }

            SVStaticLogger.AddLogEntry(String.Format("Unknown State {0}. Setting default State of ACT.",
                                                 addressState), LogLevel.Warning);
            return "ACT";
        }

        private String GetCleansedValue(String cleansed)
        {
            cleansed = cleansed.ToUpper();

            if (cleansed.Equals("Y"))
            {
                return "Y";
            }

            return "";
        }

        /// <summary>
        /// A cleansed customer keeps a real group but moves from the placeholder "ZZZZ" or an empty
        /// group to "99"; an uncleansed customer always gets "ZZZZ".
        /// </summary>
        private String GetCustomerGroup(String cleansed, String currentGroup)
        {
            cleansed = cleansed.ToUpper();

            if (cleansed.Equals("Y"))
            {
                if (currentGroup == "ZZZZ" || string.IsNullOrEmpty(currentGroup))
                {
                    return "99";
                }
                else
                {
                    return currentGroup;
                }
            }

            return "ZZZZ";
        }

        /// <summary>
        /// Boolean.TryParse accepts "true" and "false" in any case; other strings go to the list
        /// below. For example, "Yes" gives true, while an unknown value such as "maybe" gives false
        /// with a warning. The value must not be null.
        /// </summary>
        public Boolean GetBoolValue(String value)
        {
            Boolean returnVal;

            if (Boolean.TryParse(value, out returnVal))
            {
                return returnVal;
            }

            switch (value.ToLower())
            {
                case "yes":
                    return true;
                case "y":
                    return true;
                case "t":
                    return true;
                case "1":
                    return true;
                case "no":
                    return false;
                case "n":
                    return false;
                case "f":
                    return false;
                case "0":
                    return false;
                default:
                    SVStaticLogger.AddLogEntry(String.Format("Unknown value {0}. Setting default of False.",
                                                 value), LogLevel.Warning);
                    return false;
            }
        }


        /// <summary>
        /// A null or empty value returns the default silently; only a non-empty value that fails to
        /// parse is logged.
        /// </summary>
        public int GetIntValue(String value, int defaultValue)
        {
            int returnVal;

            if (!String.IsNullOrEmpty(value))
            {
                if (int.TryParse(value, out returnVal))
                {
                    return returnVal;
                }
                SVStaticLogger.AddLogEntry(String.Format("Unknown value {0}. Setting default of {1}.",
                                     value, defaultValue), LogLevel.Warning);
            }

            return defaultValue;
        }

        public Boolean CompareStringValues(String value0, String value1)
        {
            return CompareStringValues(value0, value1, false);
        }

        /// <summary>
        /// A null stored value never matches, even against a null incoming value, so such a field
        /// always counts as changed. An empty stored value matches a null or empty incoming value.
        /// Otherwise the comparison is ordinal and case-sensitive, with the stored side trimmed
        /// when doTrim is set.
        /// </summary>
        public Boolean CompareStringValues(String value0, String value1, bool doTrim)
        {
            if (value0 == null)
            {
                return false;
            }
            if (!(String.IsNullOrEmpty(value0)))
            {
                if (doTrim)
                {
                    return value0.Trim().Equals(value1);
                }
                else
                {
                    return value0.Equals(value1);
                }
            }
            return String.IsNullOrEmpty(value1);
        }
    }
}
