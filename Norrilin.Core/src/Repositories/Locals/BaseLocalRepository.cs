/*
 * Generic SQLite repository for entities keyed by TPrimaryKey. Plain CRUD runs on the shared
 * IAppSQLiteConnection's async connection, and the SQLiteNetExtensions calls load or save entities
 * together with their related children. Raw SQL takes its table name from the entity class name.
 * Most write methods turn the affected-row count into a bool. InsertOrUpdateAsync chains
 * UpdateAsync and InsertAsync. QueryWithChildrenAsync runs the filtered QueryAsync and then
 * reloads each hit with its children by Id.
 */
namespace Norrilin.Core.Repositories.Locals
{
    using Norrilin.Core.Contracts.Repositories.Locals;
    using Norrilin.Core.Model.Bases;
    using SQLiteNetExtensionsAsync.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    /// <summary>
    /// TEntity must derive from BaseDataModel&lt;TPrimaryKey&gt;, whose Id QueryWithChildrenAsync
    /// passes back as a key. It also needs a parameterless constructor so sqlite-net can
    /// materialize rows.
    /// </summary>
    public class BaseLocalRepository<TEntity, TPrimaryKey>
        : IBaseLocalRepository<TEntity, TPrimaryKey>
        where TEntity : BaseDataModel<TPrimaryKey>, new()
    {
        protected readonly IAppSQLiteConnection AppSqLiteConnection;

        public BaseLocalRepository(IAppSQLiteConnection sqliteConnection)
        {
            this.AppSqLiteConnection = sqliteConnection;
        }

        /// <summary>
        /// Loads the first matching entity and compares it with default, so a match costs a full
        /// row read rather than a count.
        /// </summary>
        public virtual async Task<bool> AnyAsync(Expression<Func<TEntity, bool>> expression)
        {
            return await this.GetAsync(expression) != default(TEntity);
        }

        public virtual async Task<IEnumerable<TEntity>> GetAllAsync()
        {
            return await this
                .AppSqLiteConnection
                .Connection
                .QueryAsync<TEntity>($"SELECT * FROM {typeof(TEntity).Name}");
        }

        public virtual async Task<IEnumerable<TEntity>> QueryAsync(string query)
        {
            return await this.AppSqLiteConnection.Connection.QueryAsync<TEntity>(query);
        }

        public virtual async Task<IEnumerable<TEntity>> QueryAsync(string filter, object[] filterParameters, int page = 0, int  itemsPerPage = 0)
        {
            var query = new StringBuilder();
            query.Append($"SELECT * FROM {typeof(TEntity).Name}");

            if (!string.IsNullOrWhiteSpace(filter))
            {
                query.Append($" WHERE {(filter.Contains("@") ? Regex.Replace(filter, @"@\d+", "?") : filter)}");
            }

            if (page != 0 && itemsPerPage != 0)
            {
                var firstRow = (page - 1) * itemsPerPage;
                var offset = firstRow > 0 ? firstRow : 0;

                query.Append($" LIMIT {offset}, {itemsPerPage}");
            }

            // A null parameter array is replaced with an empty one before it is handed to
            // QueryAsync.
            if (filterParameters == null)
                filterParameters = new object[] { };

            return await this
                .AppSqLiteConnection
                .Connection
                .QueryAsync<TEntity>(query.ToString(), filterParameters);
        }

        public virtual async Task<TEntity> GetAsync(Expression<Func<TEntity, bool>> expression)
        {
            return await this
                .AppSqLiteConnection
                .Connection
                .FindAsync<TEntity>(expression);
        }

        /// <summary>
        /// sqlite-net's GetAsync throws when no row has that key, so every exception here becomes
        /// default(TEntity), which is null for these entity classes.
        /// </summary>
        public virtual async Task<TEntity> GetByIdAsync(TPrimaryKey id)
        {
            try
            {
                return await this
                    .AppSqLiteConnection
                    .Connection
                    .GetAsync<TEntity>(id);
            }
            catch (Exception)
            {
                return default(TEntity);
            }
        }

        /// <summary>
        /// Tries an update first; when no row changed, for example because the key is absent, it
        /// falls back to InsertAsync.
        /// </summary>
        public virtual async Task<bool> InsertOrUpdateAsync(TEntity entity)
        {
            var result = await this.UpdateAsync(entity);

            if (!result)
                result = await this.InsertAsync(entity);

            return result;
        }

        /// <summary>
        /// Null or empty input returns false without touching the database; true means at least one
        /// row was inserted.
        /// </summary>
        public virtual async Task<bool> InsertAllAsync(IEnumerable<TEntity> entity)
        {
            if (entity == null || !entity.Any())
                return false;

            return await this.AppSqLiteConnection.Connection.InsertAllAsync(entity) > 0;
        }

        /// <summary>
        /// Uses InsertOrReplace, so an existing row with the same key is overwritten instead of
        /// raising a constraint error.
        /// </summary>
        public virtual async Task<bool> InsertAsync(TEntity entity)
        {
            return await this.AppSqLiteConnection.Connection.InsertOrReplaceAsync(entity) > 0;
        }

        public virtual async Task<bool> UpdateAsync(TEntity entity)
        {
            return await this.AppSqLiteConnection.Connection.UpdateAsync(entity) > 0;
        }

        public virtual async Task<bool> DeleteAsync(TEntity entity)
        {
            return await this.AppSqLiteConnection.Connection.DeleteAsync(entity) > 0;
        }

        //*** SQLiteNetExtensions wrapper methods ***//
        public virtual async Task<IEnumerable<TEntity>> QueryWithChildrenAsync(string filter, object[] filterParameters, bool recursive = false, int page = 0, int itemsPerPage = 0)
        {
            // Issues one extra child-loading query per matched row, keeping the order and the
            // paging of the base query.
            var items = await this.QueryAsync(filter, filterParameters, page, itemsPerPage);
            var listResult = new List<TEntity>();

            foreach (var item in items)
                listResult.Add(await this.GetWithChildrenAsync(item.Id, recursive));

            return listResult;
        }

        public virtual async Task InsertAllWithChildrenAsync(IEnumerable<TEntity> entity, bool recursive = false)
        {
            if (entity == null || !entity.Any())
                return;

            await this.AppSqLiteConnection.Connection.InsertAllWithChildrenAsync(entity, recursive);
        }

        public virtual async Task<bool> DeleteAllAsync(IEnumerable<TEntity> entities)
        {
            // Materializes the sequence once so it is not enumerated twice; the null check on
            // entities runs first, so listEntity is never dereferenced when it is null.
            var listEntity = entities as IList<TEntity> ?? entities?.ToList();

            if (entities == null || !listEntity.Any())
                return false;

            try
            {
                // The false argument deletes only the listed entities, not their children. Any
                // exception is turned into a false result.
                await this.AppSqLiteConnection.Connection.DeleteAllAsync(listEntity, false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public virtual async Task InsertWithChildrenAsync(TEntity entity, bool recursive = false)
        {
            if(entity == null)
                return;

            await this.AppSqLiteConnection.Connection.InsertWithChildrenAsync(entity, recursive);
        }

        /// <summary>
        /// Uses InsertOrReplace with children, so an entity that is not yet stored is inserted
        /// rather than skipped.
        /// </summary>
        public virtual async Task UpdateWithChildrenAsync(TEntity entity, bool recursive = false)
        {
            if (entity == null)
                return;

            await this.AppSqLiteConnection.Connection.InsertOrReplaceWithChildrenAsync(entity, recursive);
        }

        public virtual async Task<TEntity> GetWithChildrenAsync(TPrimaryKey id, bool recursive = false)
        {
            return await this
                .AppSqLiteConnection
                .Connection
                .GetWithChildrenAsync<TEntity>(id, recursive);
        }

        /// <summary>
        /// Takes no recursive argument, unlike the key-based overload above.
        /// </summary>
        public virtual async Task<TEntity> GetWithChildrenAsync(Expression<Func<TEntity, bool>> expression)
        {
            return await this
                .AppSqLiteConnection
                .Connection
                .FindWithChildrenAsync<TEntity>(expression);
        }

        public virtual async Task<IEnumerable<TEntity>> GetAllWithChildrenAsync(bool recursive = false)
        {
            return await this
                .AppSqLiteConnection
                .Connection
                .GetAllWithChildrenAsync<TEntity>(recursive: recursive);
        }

        /// <summary>
        /// Does the same call as UpdateWithChildrenAsync, except that recursive defaults to true
        /// here.
        /// </summary>
        public virtual async Task InsertOrUpdateWithChildrenAsync(TEntity entity, bool recursive = true)
        {
            if (entity == null)
                return;

            await this.AppSqLiteConnection.Connection.InsertOrReplaceWithChildrenAsync(entity, recursive);
        }
    }
}
