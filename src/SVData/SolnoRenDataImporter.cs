/*
 * Imports key customers into a named database. It checks the registry configuration first, then
 * hands the customers to CustomerDetailsInteractor. The interactor works through repositories that
 * share a single UnitOfWork context.
 */
using System.Linq;
using BelraRel.SVData.DAL;
using NortaVia.LionSVWebServices;

namespace BelraRel.SVData
{
    public class SolnoRenDataImporter
    {
        private IRegistrySystem registry;

        internal SolnoRenDataImporter(IRegistrySystem registry)
        {
            this.registry = registry;
        }

        /// <summary>
        /// Import key customer data into database specified.
        /// </summary>
        /// <param name="keyCustomersResponse">Data to be imported.</param>
        public int ImportKeyCustomerData(string databaseName, KeyCustomersResponse keyCustomersResponse)
        {
            KeyCustomer[] keyCustomers = keyCustomersResponse.KeyCustomers;
            // Returning 0 here skips the registry check, so an empty import succeeds even on a
            // machine without SQL configuration.
            if (keyCustomers.Count() <= 0)
            {
                // If no key customers to import return straight away.
                return 0;
            }

            // This requires the registry database name to exist even though databaseName overrides
            // it in the connection string below.
            if (!SolnoRenDbConfiguration.CheckConnectionRegistryValuesExist(registry))
            {
                SVStaticLogger.AddLogEntry("SQL configuration not found", LogLevel.Fatal);
                // -1 signals missing configuration, distinct from 0 for nothing to import;
                // otherwise the interactor's count is returned.
                return -1;
            }

            var unitOfWork = new UnitOfWork(SolnoRenDbConfiguration.GetConnectionString(registry, databaseName));
            // All four repositories come from the same unit of work and therefore share one
            // context.
            var interactor = new CustomerDetailsInteractor(
                                                            unitOfWork.CustomerRepository,
                                                            unitOfWork.CustomerAddressRepository,
                                                            unitOfWork.EmailAddressRepository,
                                                            unitOfWork.WebComLogRepository
                );
            return interactor.UpdateKeyCustomerDetails(keyCustomers);
        }
    }
}
