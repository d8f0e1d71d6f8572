/*
 * Declares a generic asynchronous data-access contract over a local store, keyed by a primary-key
 * type parameter. The plain calls get, insert, update, delete and page through rows one entity at
 * a time. The WithChildren variants also carry related entities, and a recursive flag decides
 * whether relationships are followed past the first level. Plain writes report success as a bool,
 * while the WithChildren writes return a plain Task with no success flag.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Norrilin.Core.Contracts.Repositories.Locals
{
    /// <summary>
    /// TEntity must be a reference type, and TPrimaryKey is unconstrained. QueryAsync takes a
    /// filter string with positional filterParameters plus a page and page size.
    /// QueryWithChildrenAsync defaults recursive to false and page and itemsPerPage to 0.
    /// InsertOrUpdateWithChildrenAsync alone defaults recursive to true, so a caller who omits the
    /// flag gets a deep write there but shallow behaviour everywhere else. GetWithChildrenAsync is
    /// overloaded by key or by an expression predicate, and both return a single entity.
    /// </summary>
    public interface IBaseLocalRepository<TEntity, TPrimaryKey>
        where TEntity : class
    {
        /// <summary>
        ///     Gets all items.
        /// </summary>
        /// <returns>Background task</returns>
        Task<IEnumerable<TEntity>> GetAllAsync();

        /// <summary>
        ///     Get item by id.
        /// </summary>
        /// <param name="id">primary key to select item</param>
        /// <returns>Item</returns>
        Task<TEntity> GetByIdAsync(TPrimaryKey id);

        /// <summary>
        ///     Inserts a new entity.
        /// </summary>
        /// <param name="entity">entity to insert</param>
        /// <returns></returns>
        Task<bool> InsertAsync(TEntity entity);

        /// <summary>
        ///     Updates a new entity.
        /// </summary>
        /// <param name="entity">entity to update</param>
        /// <returns></returns>
        Task<bool> UpdateAsync(TEntity entity);

        /// <summary>
        ///     Deletes a new entity.
        /// </summary>
        /// <param name="entity">entity to delete</param>
        /// <returns></returns>
        Task<bool> DeleteAsync(TEntity entity);

        /// <summary>
        /// Queries the asynchronous.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="filterParameters">The filter parameters.</param>
        /// <param name="page">The page.</param>
        /// <param name="itemsPerPage">The items per page.</param>
        /// <returns></returns>
        Task<IEnumerable<TEntity>> QueryAsync(string filter, object[] filterParameters, int page, int itemsPerPage);

        /// <summary>
        /// Inserts entity if primary key has default value. Otherwise updates entity.
        /// </summary>
        /// <param name="entity"> The entity.</param>
        /// <returns></returns>
        Task<bool> InsertOrUpdateAsync(TEntity entity);

        /// <summary>
        /// Return relationship of entities according to filters
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="filterParameters"></param>
        /// <param name="recursive"></param>
        /// <param name="page"></param>
        /// <param name="itemsPerPage"></param>
        /// <returns></returns>
        Task<IEnumerable<TEntity>> QueryWithChildrenAsync(string filter, object[] filterParameters, bool recursive = false, int page = 0, int itemsPerPage = 0);

        /// <summary>
        /// Insert a list of entities already setted with their children relationship
        /// </summary>
        /// <param name="entity">The list of entities to insert</param>
        /// <param name="recursive"></param>
        /// <returns></returns>
        Task InsertAllWithChildrenAsync(IEnumerable<TEntity> entity, bool recursive = false);

        /// <summary>
        /// Deletes all entities in the list.
        /// </summary>
        /// <param name="entities">The entities to delete.</param>
        /// <returns></returns>
        Task<bool> DeleteAllAsync(IEnumerable<TEntity> entities);

        /// <summary>
        /// Insert an entity already setted with its children relationship
        /// </summary>
        /// <param name="entity">The entity to insert</param>
        /// <param name="recursive"></param>
        /// <returns></returns>
        Task InsertWithChildrenAsync(TEntity entity, bool recursive = false);

        /// <summary>
        /// Updates an entity already setted with its children relationship
        /// </summary>
        /// <param name="entity">The entity to update</param>
        /// <param name="recursive"></param>
        /// <returns></returns>
        Task UpdateWithChildrenAsync(TEntity entity, bool recursive = false);

        /// <summary>
        /// Returns the relationship of entity according to the primary key 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="recursive"></param>
        /// <returns></returns>
        Task<TEntity> GetWithChildrenAsync(TPrimaryKey id, bool recursive = false);

        /// <summary>
        /// Returns relationship of entities in the database
        /// </summary>
        /// <param name="expression">Filter object</param>
        /// <returns></returns>
        Task<TEntity> GetWithChildrenAsync(Expression<System.Func<TEntity, bool>> expression);

        /// <summary>
        /// Selects all items including its relationships
        /// </summary>
        /// <param name="recursive"></param>
        /// <returns></returns>
        Task<IEnumerable<TEntity>> GetAllWithChildrenAsync(bool recursive = false);

        /// <summary>
        /// Inserts or updates the entity and its relationship
        /// </summary>
        /// <param name="entity">The entity to insert or update</param>
        /// <param name="recursive"></param>
        /// <returns></returns>
        Task InsertOrUpdateWithChildrenAsync(TEntity entity, bool recursive = true);
    }
}
