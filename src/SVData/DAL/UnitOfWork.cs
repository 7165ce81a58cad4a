/*
 * Wraps one SolnoRenDbContext shared by four repositories, which are created on first access. Save
 * commits whatever any of them changed in a single SaveChanges call. Dispose releases the context,
 * after which the repositories must not be used.
 */
using System;

namespace BelraRel.SVData.DAL
{
    internal class UnitOfWork : IDisposable
    {
        private readonly SolnoRenDbContext context;
        private bool disposed = false;
        private ICustomerRepository customerRepository;
        private ICustomerAddressRepository customerAddressRepository;
        private IEmailAddressRepository emailAddressRepository;
        private IWebComLogRepository webComLogRepository;

        public UnitOfWork(string connectionString)
        {
            context = new SolnoRenDbContext(connectionString);
        }

        public void InitializeDatabase()
        {
            // With force true, the database initializer runs even if it has already run for this
            // context in the current app domain.
            context.Database.Initialize(force: true);
        }

        public ICustomerRepository CustomerRepository
        {
            // Each repository is built once and bound to this unit's context, so changes tracked
            // through different repositories are saved together.
            get { return customerRepository ?? (customerRepository = new CustomerRepository(context)); }
        }

        public ICustomerAddressRepository CustomerAddressRepository
        {
            get { return customerAddressRepository ?? (customerAddressRepository = new CustomerAddressRepository(context)); }
        }

        public IEmailAddressRepository EmailAddressRepository
        {
            get { return emailAddressRepository ?? (emailAddressRepository = new EmailAddressRepository(context)); }
        }

        public IWebComLogRepository WebComLogRepository
        {
            get { return webComLogRepository ?? (webComLogRepository = new WebComLogRepository(context)); }
        }

        public void Save()
        {
            context.SaveChanges();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    context.Dispose();
                }
            }
            // Set regardless of the disposing argument, so a second Dispose call does nothing.
            this.disposed = true;
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            // No finalizer is declared here, so this only matters for a derived class that adds
            // one.
            GC.SuppressFinalize(this);
        }
    }
}
