/*
 * Configures Entity Framework column mappings for CustomerItem. Most text properties map to
 * non-Unicode columns, and some of those are also fixed-length. Three numeric properties get
 * decimal precision. SolnoRenDbContext calls CreateModel from OnModelCreating, so these rules
 * become part of the model EF builds for that context.
 */
using System.Data.Entity;

namespace BelraRel.SVData.DAL.Models
{
    internal class CustomerItemModel
    {
        /// <summary>
        /// Each call targets one property and leaves every property not listed here with EF's
        /// default conventions. Adding a new string column that holds single-byte text needs its
        /// own IsUnicode(false) entry, or it will be treated as nvarchar.
        /// </summary>
        public static void CreateModel(DbModelBuilder modelBuilder)
        {
            // IsUnicode(false) makes EF model the column as varchar instead of nvarchar on SQL
            // Server, which also sets the type of the query parameters it sends for this property.
            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.NAME)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.AddressLine1)
                .IsUnicode(false);

            // ADRX sits among the address lines but gets the same non-Unicode treatment as the
            // others; its name is used here exactly as the entity declares it.
            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.ADRX)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.AddressLine2)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.AddressLine3)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.PhoneNumber)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.FaxNumber)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.MOBILE)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.CON)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.GRP)
                .IsUnicode(false);

            // HasPrecision(14, 5) maps to decimal(14,5), which gives 9 digits before the point and
            // 5 after. 123456789.12345 fits. 1234567890.0 does not, and a value with more than
            // five decimals is rounded to five when stored.
            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.ProductSurchargePercent)
                .HasPrecision(14, 5);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.ProductDiscountPercent)
                .HasPrecision(14, 5);

            // IsFixedLength together with IsUnicode(false) yields char(n) rather than varchar(n),
            // so SQL Server pads shorter stored values with trailing spaces. Code comparing these
            // strings may need to trim them.
            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.DKSTYLE)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.DKPRICE)
                .IsFixedLength()
                .IsUnicode(false);

            // ROUND is fixed-length like DKSTYLE and DKPRICE, so values read back can carry
            // trailing padding.
            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.ROUND)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.NOTE)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.USER)
                .IsUnicode(false);

            // AccountType, RETTYPE and ORDTYPE are all fixed-length, so each is stored as padded
            // char data.
            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.AccountType)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.RETTYPE)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.ORDTYPE)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.MAPREF)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.BNKDRAW)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.BNKNAME)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.BNKBRCH)
                .IsUnicode(false);

            // BNKTYPE is the only bank field mapped as fixed-length; BNKDRAW, BNKNAME and BNKBRCH
            // are variable-length varchar.
            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.BNKTYPE)
                .IsFixedLength()
                .IsUnicode(false);

            // STATE is fixed-length, while ZIP1 below is variable-length.
            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.STATE)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.ZIP1)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.XSTREET)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.DELDOOR)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.STOREHRS)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.DELWIND)
                .IsUnicode(false);

            // CREDLMT shares the decimal(14,5) precision used for the surcharge and discount
            // percentages.
            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.CREDLMT)
                .HasPrecision(14, 5);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.DRVMEMO)
                .IsUnicode(false);

            // INVDAY is fixed-length, so a value shorter than the column width comes back padded
            // with spaces.
            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.INVDAY)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.ABN)
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.EMAIL)
                .IsUnicode(false);

            // DWSEND, REBNOTFLG and TRADEASSET are all fixed-length non-Unicode columns.
            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.DWSEND)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.REBNOTFLG)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.TRADEASSET)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.ORTIME)
                .IsUnicode(false);

            // AG1 through AG6 are each configured the same way, as fixed-length non-Unicode.
            // Changing one without the others would leave them mapped differently.
            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.AG1)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.AG2)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.AG3)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.AG4)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.AG5)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.AG6)
                .IsFixedLength()
                .IsUnicode(false);

            // POWERCUS and OUTLETTYPE follow the same fixed-length pattern.
            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.POWERCUS)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.OUTLETTYPE)
                .IsFixedLength()
                .IsUnicode(false);

            // SUSPENDREASON is variable-length and is not padded.
            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.SUSPENDREASON)
                .IsUnicode(false);

            // DELIVERYPHONE and DELIVERYEMAIL are fixed-length, unlike PhoneNumber and EMAIL
            // above. Their values may therefore carry trailing spaces that the other two never do.
            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.DELIVERYPHONE)
                .IsFixedLength()
                .IsUnicode(false);

            modelBuilder.Entity<CustomerItem>()
                .Property(e => e.DELIVERYEMAIL)
                .IsFixedLength()
                .IsUnicode(false);
        }
    }
}
