/*
 * Sets Entity Framework column mappings for CustomerAddressItem. Each listed string property is
 * mapped as non-Unicode, and State is also fixed-length. CreateModel is static and only takes
 * effect when it is called on the model builder while the model is being built.
 */
using System.Data.Entity;
using System.ComponentModel.DataAnnotations.Schema;

namespace BelraRel.SVData.DAL.Models
{
    internal class CustomerAddressItemModel
    {
        public static void CreateModel(DbModelBuilder modelBuilder)
        {
            // IsUnicode(false) maps the property to a non-Unicode column (varchar rather than
            // nvarchar on SQL Server).
            modelBuilder.Entity<CustomerAddressItem>()
                .Property(e => e.Name)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerAddressItem>()
                .Property(e => e.AddressLine1)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerAddressItem>()
                .Property(e => e.AddressLine2)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerAddressItem>()
                .Property(e => e.Suburb)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerAddressItem>()
                .Property(e => e.City)
                .IsUnicode(false);

            // IsFixedLength gives State a fixed-width column (char on SQL Server), so shorter
            // values are padded with spaces.
            modelBuilder.Entity<CustomerAddressItem>()
                .Property(e => e.State)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerAddressItem>()
                .Property(e => e.Postcode)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerAddressItem>()
                .Property(e => e.ABN)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerAddressItem>()
                .Property(e => e.OrderWarning)
                .IsUnicode(false);
        }
    }
}
