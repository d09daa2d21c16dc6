// Stand-in for the phone's local database (System.Data.Linq): one store per connection string, in memory.
using System.Collections;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Reflection;

namespace System.Data.Linq
{
    public class DataContext : IDisposable
    {
        /// <summary>
        /// The stores live in memory for the process only, so each run starts with no database,
        /// unlike the phone's database file in isolated storage, which persists between runs.
        /// </summary>
        static readonly Dictionary<string, List<object>> stores = new();
        readonly string connectionString;
        readonly List<object> inserts = new();

        public DataContext(string connectionString)
        {
            this.connectionString = connectionString;
            foreach (var field in GetType().GetFields().Where(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Table<>)))
                field.SetValue(this, Activator.CreateInstance(field.FieldType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { this }, null));
        }

        internal List<object> Rows => stores[connectionString];
        internal void Insert(object entity) => inserts.Add(entity);
        public bool DatabaseExists() => stores.ContainsKey(connectionString);
        public void CreateDatabase() => stores[connectionString] = new List<object>();
        public void Dispose() { }

        // Each new row gets the next db-generated key of its table
        public void SubmitChanges()
        {
            foreach (var entity in inserts)
            {
                var key = entity.GetType().GetProperties().FirstOrDefault(p => p.GetCustomAttribute<ColumnAttribute>() is { IsPrimaryKey: true, IsDbGenerated: true });
                key?.SetValue(entity, Rows.Count(r => r.GetType() == entity.GetType()) + 1);
                Rows.Add(entity);
            }
            inserts.Clear();
        }
    }

    public sealed class Table<T> : IEnumerable<T> where T : class
    {
        readonly DataContext context;
        internal Table(DataContext context) => this.context = context;
        public void InsertOnSubmit(T entity) => context.Insert(entity);
        public IEnumerator<T> GetEnumerator() => context.Rows.OfType<T>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// This only holds what was set, whereas the real EntityRef loads the related entity on demand
    /// from the foreign key.
    /// </summary>
    public struct EntityRef<TEntity> where TEntity : class { public TEntity Entity { get; set; } }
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
