/*
 * Change-log repository that uses only the generic operations on the given context.
 */
namespace BelraRel.SVData.DAL
{
    internal class WebComLogRepository : GenericRepository<WebComLogItem>, IWebComLogRepository
    {
        public WebComLogRepository(SolnoRenDbContext db)
            : base(db) { }
    }
}
