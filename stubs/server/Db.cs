// Stand-in for the database behind the program's web services: SQLite through Mono.Data.Sqlite,
// created from seed.sql when the database file is missing.
using System;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;

namespace StubServer
{
    public class Db
    {
        private readonly SqliteConnection conn;
        private readonly object sync = new object();

        public Db(string file, string seedFile)
        {
            bool fresh = !File.Exists(file);
            conn = new SqliteConnection("Data Source=" + file);
            conn.Open();
            if (fresh)
                Execute(File.ReadAllText(seedFile));
        }

        /// <summary>Runs SQL with values as parameters: pairs of "@name", value.</summary>
        public int Execute(string sql, params object[] args)
        {
            lock (sync)
            using (SqliteCommand cmd = Command(sql, args))
                return cmd.ExecuteNonQuery();
        }

        public object Scalar(string sql, params object[] args)
        {
            lock (sync)
            using (SqliteCommand cmd = Command(sql, args))
                return cmd.ExecuteScalar();
        }

        /// <summary>The rows of a SELECT, each column by name (case-insensitive).</summary>
        public List<Dictionary<string, object>> Rows(string sql, params object[] args)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            lock (sync)
            using (SqliteCommand cmd = Command(sql, args))
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>Inserts a row and gives its rowid.</summary>
        public long Insert(string sql, params object[] args)
        {
            lock (sync)
            {
                using (SqliteCommand cmd = Command(sql, args))
                    cmd.ExecuteNonQuery();
                using (SqliteCommand cmd = Command("SELECT last_insert_rowid()"))
                    return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }

        private SqliteCommand Command(string sql, params object[] args)
        {
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            for (int i = 0; i + 1 < args.Length; i += 2)
                cmd.Parameters.AddWithValue((string)args[i], args[i + 1] ?? DBNull.Value);
            return cmd;
        }

        public static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
