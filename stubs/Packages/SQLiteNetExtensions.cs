// Stand-in for the SQLiteNetExtensions package: the relationship attributes the models use.
// OneToMany derives from sqlite-net's Ignore, so sqlite-net leaves the list property out of the
// table; the stand-in for SQLiteNetExtensionsAsync reads and writes it.
using System;

namespace SQLiteNetExtensions
{
    // Only here so that the namespace exists for `using SQLiteNetExtensions;`.
    internal static class Namespace { }
}

namespace SQLiteNetExtensions.Attributes
{
    [Flags]
    public enum CascadeOperation
    {
        None = 0,
        CascadeRead = 1,
        CascadeInsert = 2,
        CascadeDelete = 4,
        All = CascadeRead | CascadeInsert | CascadeDelete
    }

    /// <summary>Marks a List&lt;TChild&gt; whose items point back here through a [ForeignKey].</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class OneToManyAttribute : SQLite.IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }

    /// <summary>Marks the property of a child that holds its parent's primary key.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; }
    }
}
