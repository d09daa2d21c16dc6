// Stand-in for the phone's local database (LINQ to SQL, System.Data.Linq): one store per connection
// string, kept in memory; SubmitChanges gives db-generated keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Data.Linq.Mapping;

namespace System.Data.Linq
{
    public class DataContext : IDisposable
    {
        static readonly Dictionary<string, Dictionary<Type, IList>> stores = new();
        readonly string connectionString;

        // Fills the Table<T> fields of the derived context.
        public DataContext(string connectionString)
        {
            this.connectionString = connectionString;
            foreach (var field in GetType().GetFields().Where(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Table<>)))
                field.SetValue(this, Activator.CreateInstance(field.FieldType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { this }, null));
        }

        public bool DatabaseExists() => stores.ContainsKey(connectionString);
        public void CreateDatabase() => stores[connectionString] = new Dictionary<Type, IList>();
        public void Dispose() { }

        internal List<T> Rows<T>()
        {
            var store = stores[connectionString];
            if (!store.ContainsKey(typeof(T))) store[typeof(T)] = new List<T>();
            return (List<T>)store[typeof(T)];
        }

        public void SubmitChanges()
        {
            foreach (var field in GetType().GetFields())
                (field.GetValue(this) as ITable)?.Submit();
        }
    }

    interface ITable { void Submit(); }

    public sealed class Table<T> : IEnumerable<T>, ITable where T : class
    {
        readonly DataContext context;
        readonly List<T> inserts = new();
        internal Table(DataContext context) => this.context = context;

        public void InsertOnSubmit(T entity) => inserts.Add(entity);

        void ITable.Submit()
        {
            var rows = context.Rows<T>();
            var key = typeof(T).GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.GetCustomAttribute<ColumnAttribute>() is { IsPrimaryKey: true, IsDbGenerated: true });
            foreach (var entity in inserts)
            {
                if (key is PropertyInfo p) p.SetValue(entity, rows.Count + 1);
                if (key is FieldInfo f) f.SetValue(entity, rows.Count + 1);
                rows.Add(entity);
            }
            inserts.Clear();
        }

        public IEnumerator<T> GetEnumerator() => context.Rows<T>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public struct EntityRef<TEntity> where TEntity : class
    {
        public TEntity Entity { get; set; }
    }
}

namespace System.Data.Linq.Mapping
{
    public sealed class TableAttribute : Attribute { }

    public sealed class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        public bool IsDbGenerated { get; set; }
    }

    public sealed class AssociationAttribute : Attribute
    {
        public string Storage { get; set; }
        public string ThisKey { get; set; }
        public string OtherKey { get; set; }
        public bool IsForeignKey { get; set; }
    }
}
