/*
 * Maps EmailAddressItem.EmailTo to a non-Unicode column, which only takes effect when CreateModel
 * is called on the model builder.
 */
using System.Data.Entity;
using System.ComponentModel.DataAnnotations.Schema;

namespace BelraRel.SVData.DAL.Models
{
    internal class EmailAddressItemModel
    {
        public static void CreateModel(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<EmailAddressItem>()
                .Property(e => e.EmailTo)
                .IsUnicode(false);
        }
    }
}
