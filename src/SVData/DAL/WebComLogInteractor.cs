using System;
using NortaVia.LionSVWebServices;

namespace BelraRel.SVData.DAL
{
    /// <summary>
    /// Writes one change log row for each customer added, updated or refused, and commits only when
    /// something was logged.
    /// </summary>
    internal class WebComLogInteractor
    {
        private readonly IWebComLogRepository webComLogRepository;

        private bool saveRequired;

        public WebComLogInteractor(IWebComLogRepository webComLogRepository)
        {
            this.webComLogRepository = webComLogRepository;
            this.saveRequired = false;
        }

        internal void SaveChanges()
        {
            if (saveRequired)
            {
                SVStaticLogger.AddLogEntry("Commiting changes to web com log table.", LogLevel.Debug);
                this.webComLogRepository.SaveChanges();
            }
        }

        /// <summary>
        /// Logs the customer number and Lion id of a customer just added or updated.
        /// </summary>
        internal void LogCustomerChanges(CustomerItem dbCustomer, bool newCustomer)
        {
            AddLogItem(WebComLogItem.CreateNewItem(dbCustomer.CustomerId, dbCustomer.LionId ?? 0,
                                                   String.Format("{0} customer {1}", newCustomer ? "New" : "Updated", dbCustomer.NAME),
                                                   newCustomer ? WebComLogItem.WebComItemChangeType.CT_New : WebComLogItem.WebComItemChangeType.CT_Update));
        }

        /// <summary>
        /// Logs a key customer that could not be added; it has no customer number, so the first id is 0.
        /// </summary>
        internal void LogCustomerChangesError(KeyCustomer keyCustomer)
        {
            AddLogItem(WebComLogItem.CreateNewItem(0, int.Parse(keyCustomer.NFCustomerNumber),
                                                   String.Format("No free customer number for {0}", keyCustomer.Name),
                                                   WebComLogItem.WebComItemChangeType.CT_Error));
        }

        private void AddLogItem(WebComLogItem logItem)
        {
            webComLogRepository.Insert(logItem);
            saveRequired = true;
        }
    }
}
