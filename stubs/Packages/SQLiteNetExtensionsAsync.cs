// Stand-in for the SQLiteNetExtensionsAsync package: the *WithChildren extension methods the app
// calls on SQLiteAsyncConnection, done with plain sqlite-net. Only [OneToMany] lists are handled:
// each child has a [ForeignKey(typeof(Parent))] property holding the parent's primary key.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensionsAsync
{
    // Only here so that the namespace exists for `using SQLiteNetExtensionsAsync;`.
    internal static class Namespace { }
}

namespace SQLiteNetExtensionsAsync.Extensions
{
    public static class AsyncExtensions
    {
        public static Task InsertWithChildrenAsync(this SQLiteAsyncConnection conn, object element, bool recursive = false)
        {
            return Write(conn, c => Save(c, element, false, recursive));
        }

        public static Task InsertOrReplaceWithChildrenAsync(this SQLiteAsyncConnection conn, object element, bool recursive = false)
        {
            return Write(conn, c => Save(c, element, true, recursive));
        }

        public static Task InsertAllWithChildrenAsync(this SQLiteAsyncConnection conn, IEnumerable elements, bool recursive = false)
        {
            return Write(conn, c =>
            {
                foreach (var element in elements)
                    Save(c, element, false, recursive);
            });
        }

        /// <summary>Throws like sqlite-net's Get when no row has that key.</summary>
        public static Task<T> GetWithChildrenAsync<T>(this SQLiteAsyncConnection conn, object pk, bool recursive = false) where T : new()
        {
            return Read(conn, c => Fill(c, c.Get<T>(pk), recursive));
        }

        /// <summary>Returns default(T) when no row matches.</summary>
        public static Task<T> FindWithChildrenAsync<T>(this SQLiteAsyncConnection conn, Expression<Func<T, bool>> predicate, bool recursive = false) where T : new()
        {
            return Read(conn, c =>
            {
                var item = c.Find(predicate);
                return item == null ? item : Fill(c, item, recursive);
            });
        }

        public static Task<List<T>> GetAllWithChildrenAsync<T>(this SQLiteAsyncConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            return Read(conn, c =>
            {
                var query = c.Table<T>();
                if (filter != null)
                    query = query.Where(filter);
                return query.ToList().Select(item => Fill(c, item, recursive)).ToList();
            });
        }

        /// <summary>Deletes the objects; with recursive, also their stored children where the relationship cascades delete.</summary>
        public static Task DeleteAllAsync(this SQLiteAsyncConnection conn, IEnumerable objects, bool recursive = false)
        {
            return Write(conn, c =>
            {
                foreach (var element in objects)
                    Delete(c, element, recursive);
            });
        }

        class Relation
        {
            public PropertyInfo List;
            public Type ChildType;
            public PropertyInfo ForeignKey;
            public CascadeOperation Cascade;
        }

        static List<Relation> RelationsOf(Type type)
        {
            var relations = new List<Relation>();
            foreach (var property in type.GetProperties())
            {
                var attribute = property.GetCustomAttribute<OneToManyAttribute>(true);
                if (attribute == null)
                    continue;
                // The child type comes from the list's generic argument, so only generic list
                // properties work here. The real package also accepts arrays, which have no
                // generic arguments and fail at this index.
                var childType = property.PropertyType.GetGenericArguments()[0];
                var foreignKey = childType.GetProperties().FirstOrDefault(p =>
                    p.GetCustomAttribute<ForeignKeyAttribute>(true)?.ForeignType.IsAssignableFrom(type) == true);
                if (foreignKey == null)
                    throw new InvalidOperationException($"{childType.Name} has no [ForeignKey(typeof({type.Name}))] property for {type.Name}.{property.Name}");
                relations.Add(new Relation { List = property, ChildType = childType, ForeignKey = foreignKey, Cascade = attribute.CascadeOperations });
            }
            return relations;
        }

        static object KeyOf(SQLiteConnection c, object element)
        {
            return c.GetMapping(element.GetType()).PK.GetValue(element);
        }

        /// <summary>The child's table and the column of its foreign key.</summary>
        static (TableMapping map, string column) ChildTable(SQLiteConnection c, Relation relation)
        {
            var map = c.GetMapping(relation.ChildType);
            return (map, map.FindColumnWithPropertyName(relation.ForeignKey.Name).Name);
        }

        static List<object> StoredChildren(SQLiteConnection c, Relation relation, object parentKey)
        {
            var (map, column) = ChildTable(c, relation);
            return c.Query(map, $"select * from \"{map.TableName}\" where \"{column}\" = ?", parentKey);
        }

        static void Put(SQLiteConnection c, object element, bool replace)
        {
            var pk = c.GetMapping(element.GetType()).PK;
            if (!replace || (pk != null && pk.IsAutoInc && Convert.ToInt64(pk.GetValue(element)) == 0))
                c.Insert(element);
            else
                c.InsertOrReplace(element);
        }

        /// <summary>
        /// Writes the element and points its children's foreign keys at it; children that no longer
        /// list it are unlinked (key set to null), none is deleted. Only a recursive write with
        /// CascadeInsert writes the children themselves.
        /// </summary>
        static void Save(SQLiteConnection c, object element, bool replace, bool recursive)
        {
            Put(c, element, replace);
            var key = KeyOf(c, element);
            foreach (var relation in RelationsOf(element.GetType()))
            {
                var children = ((IEnumerable)relation.List.GetValue(element))?.Cast<object>().ToList() ?? new List<object>();
                var (map, column) = ChildTable(c, relation);
                // All children that pointed at this key are unlinked first, then the listed ones
                // are linked again. A child dropped from the list therefore ends with a null key.
                c.Execute($"update \"{map.TableName}\" set \"{column}\" = null where \"{column}\" = ?", key);
                foreach (var child in children)
                {
                    relation.ForeignKey.SetValue(child, key);
                    if (recursive && relation.Cascade.HasFlag(CascadeOperation.CascadeInsert))
                        Save(c, child, replace, true);
                    else
                        c.Execute($"update \"{map.TableName}\" set \"{column}\" = ? where \"{map.PK.Name}\" = ?", key, KeyOf(c, child));
                }
            }
        }

        /// <summary>
        /// Every OneToMany list is loaded whatever its CascadeRead flag, and a recursive read
        /// follows all of them. The real package reads one level of relationships, and goes deeper
        /// only through relationships marked CascadeRead.
        /// </summary>
        static T Fill<T>(SQLiteConnection c, T element, bool recursive)
        {
            var key = KeyOf(c, element);
            foreach (var relation in RelationsOf(element.GetType()))
            {
                var list = (IList)Activator.CreateInstance(relation.List.PropertyType);
                foreach (var child in StoredChildren(c, relation, key))
                    list.Add(recursive ? Fill(c, child, true) : child);
                relation.List.SetValue(element, list);
            }
            return element;
        }

        /// <summary>Deletes the element; only a recursive delete cascades to CascadeDelete children.</summary>
        static void Delete(SQLiteConnection c, object element, bool recursive)
        {
            if (recursive)
            {
                var key = KeyOf(c, element);
                foreach (var relation in RelationsOf(element.GetType()))
                    if (relation.Cascade.HasFlag(CascadeOperation.CascadeDelete))
                        foreach (var child in StoredChildren(c, relation, key))
                            Delete(c, child, true);
            }
            c.Delete(element);
        }

        static Task Write(SQLiteAsyncConnection conn, Action<SQLiteConnection> action)
        {
            return conn.RunInTransactionAsync(action);
        }

        static Task<T> Read<T>(SQLiteAsyncConnection conn, Func<SQLiteConnection, T> read)
        {
            return Task.Run(() =>
            {
                var c = conn.GetConnection();
                using (c.Lock())
                    return read(c);
            });
        }
    }
}
