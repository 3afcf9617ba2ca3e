// Stand-in for the SimpleSQL plug-in: a component over the database file at its path. The SQL work is
// handed to the sqlite-net-pcl package.
using System;
using System.Linq;
using SQLite;
using UnityEngine;

namespace SimpleSQL
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    public class SimpleSQLManager : MonoBehaviour
    {
        public string databasePath;

        private SQLiteConnection _connection;

        private SQLiteConnection Connection => _connection ??= new SQLiteConnection(databasePath);

        /// <summary>
        /// Makes the table named after T from its public properties, keyed on the one marked [PrimaryKey].
        /// </summary>
        public void CreateTable<T>()
        {
            var columns = typeof(T).GetProperties().Select(p => $"\"{p.Name}\" {(p.PropertyType == typeof(string) ? "TEXT" : "INTEGER")}"
                + (p.IsDefined(typeof(PrimaryKeyAttribute), true) ? " PRIMARY KEY" : ""));
            Connection.Execute($"CREATE TABLE IF NOT EXISTS \"{typeof(T).Name}\" ({string.Join(", ", columns)});");
        }

        public TableQuery<T> Table<T>() where T : new()
        {
            return Connection.Table<T>();
        }

        public int Execute(string query, params object[] args)
        {
            return Connection.Execute(query, args);
        }
    }
}
