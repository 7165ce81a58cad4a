/*
 * Operations shared by the table repositories: queries, lookup by key, staged insert, update and
 * delete, and a commit of all staged changes.
 */
using System.Collections.Generic;
using System.Linq;

namespace BelraRel.SVData.DAL
{
    internal interface IGenericRepository<TEntity> where TEntity : class
    {
        IQueryable<TEntity> AsQueryable();
        IEnumerable<TEntity> SelectAll();
        TEntity GetById(object id);
        TEntity GetById(params object[] id);
        void Insert(TEntity obj);
        void Update(TEntity obj);
        void Delete(object id);
        void Delete(TEntity entityToDelete);
        IEnumerable<TEntity> DeleteRange(IEnumerable<TEntity> range);
        void SaveChanges();
    }
}
