namespace BelraRel.SVData.DAL
{
    /// <summary>
    /// Repository for the change log table; adds nothing to the generic repository.
    /// </summary>
    internal interface IWebComLogRepository : IGenericRepository<WebComLogItem>
    {
    }
}
