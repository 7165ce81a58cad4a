/*
 * Defines the EF6 context for this data layer. Entity configuration is delegated to four
 * per-entity model classes, registered when EF first builds the model.
 */
using System.Data.Entity;
using BelraRel.SVData.DAL;
using BelraRel.SVData.DAL.Models;

namespace BelraRel.SVData.DAL
{
    internal class SolnoRenDbContext : DbContext
    {
        public SolnoRenDbContext(string connectionString)
            : base(connectionString)
        {
        }

        public virtual DbSet<CustomerItem> Customers { get; set; }

        /// <summary>
        /// EF builds and caches the model once per context type, so these calls run on first use
        /// rather than on every construction.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            CustomerItemModel.CreateModel(modelBuilder);
            CustomerAddressItemModel.CreateModel(modelBuilder);
            EmailAddressItemModel.CreateModel(modelBuilder);
            WebComLogItemModel.CreateModel(modelBuilder);
        }
    }
}
