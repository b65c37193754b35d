// Stand-in for the NuGet package Dapper.Contrib (not served by the registry): the mapping attributes the entities use.
using System;

namespace Dapper.Contrib.Extensions
{
    /// <summary>Names the table an entity is stored in.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string tableName)
        {
            Name = tableName;
        }

        public string Name { get; set; }
    }

    /// <summary>Marks the identity key of an entity.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class KeyAttribute : Attribute
    {
    }
}
