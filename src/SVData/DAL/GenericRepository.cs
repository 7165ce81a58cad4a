/*
 * Implements the shared repository operations over one Entity Framework DbSet. Insert, Update and
 * the deletes only stage changes in the context. Repositories built on the same context share its
 * change tracker, so SaveChanges on any one of them writes every pending change on that context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;

namespace BelraRel.SVData.DAL
{
    internal class GenericRepository<TEntity> : IGenericRepository<TEntity> where TEntity : class
    {
        protected readonly SolnoRenDbContext context;
        protected readonly DbSet<TEntity> dbSet;

        public GenericRepository(SolnoRenDbContext db)
        {
            this.context = db;
            this.dbSet = db.Set<TEntity>();
        }

        public IQueryable<TEntity> AsQueryable()
        {
            return dbSet.AsQueryable();
        }

        public IEnumerable<TEntity> SelectAll()
        {
            return dbSet.ToList();
        }

        /// <summary>
        /// Find returns an entity the context already tracks without querying; otherwise it loads
        /// the row, and it returns null when no row has that key.
        /// </summary>
        public TEntity GetById(object id)
        {
            return dbSet.Find(id);
        }

        public TEntity GetById(params object[] id)
        {
            return dbSet.Find(id);
        }

        public void Insert(TEntity obj)
        {
            dbSet.Add(obj);
        }

        /// <summary>
        /// Marking the entity Modified makes SaveChanges write every mapped column, not only the
        /// ones that changed.
        /// </summary>
        public void Update(TEntity obj)
        {
            dbSet.Attach(obj);
            context.Entry(obj).State = EntityState.Modified;
        }

        public void Delete(object id)
        {
            TEntity entityToDelete = dbSet.Find(id);
            dbSet.Remove(entityToDelete);
        }

        public void Delete(TEntity entityToDelete)
        {
            if (context.Entry(entityToDelete).State == EntityState.Detached)
            {
                dbSet.Attach(entityToDelete);
            }
            dbSet.Remove(entityToDelete);
        }

        public IEnumerable<TEntity> DeleteRange(IEnumerable<TEntity> range)
        {
            return dbSet.RemoveRange(range);
        }

        public void SaveChanges()
        {
            context.SaveChanges();
        }

    }
}
