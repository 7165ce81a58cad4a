/*
 * Marks the log's DetailText property as non-Unicode in the Entity Framework model, so it maps to
 * a non-Unicode string column.
 */
using System.Data.Entity;
using BelraRel.SVData.DAL;


namespace BelraRel.SVData.DAL.Models
{
    class WebComLogItemModel
    {
        public static void CreateModel(DbModelBuilder modelBuilder)
        {

            modelBuilder.Entity<WebComLogItem>()
                        .Property(e => e.DetailText)
                        .IsUnicode(false);
        }
    }
}
