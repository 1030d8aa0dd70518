/*
 * Wraps Dapper over Npgsql for the DB helpers. Every call builds a new connection from the
 * configured connection string, runs one statement and disposes the connection, so no connection
 * or transaction is shared between calls. Save builds an INSERT or UPDATE from a column list and
 * always returns the affected row's id.
 */
using Common.Constants.Resources;
using Dapper;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLRANEX.DBHelper
{
    internal static class Db
    {
        private static NpgsqlConnection Open()
        {
            // The connection is returned unopened. Dapper opens a closed connection for the
            // command and closes it afterwards.
            return new NpgsqlConnection(SOLRANEX_App_GlobalResources.ConnectionString);
        }

        public static List<T> Query<T>(string sql, object parameters = null)
        {
            using (var connection = Open())
                return connection.Query<T>(sql, parameters).ToList();
        }

        public static T First<T>(string sql, object parameters = null)
        {
            // This reads every matching row and keeps the first. It returns default(T) when there
            // are none: null for classes and 0 for long, which the count check in
            // CheckmVisaBinUnique relies on.
            return Query<T>(sql, parameters).FirstOrDefault();
        }

        public static int Execute(string sql, object parameters = null)
        {
            using (var connection = Open())
                return connection.Execute(sql, parameters);
        }

        // Inserts the entity when its Id is 0 (or, with uniqueKey, updates the row that has the same key), else updates row Id; returns the row's id.
        public static long Save(string table, object entity, string uniqueKey, params string[] columns)
        {
            // For example, columns "Code","Name" give "Code=@Code,Name=@Name". The names are
            // unquoted, so PostgreSQL folds them to lowercase to match the column names.
            string set = string.Join(",", columns.Select(c => c + "=@" + c));
            // The entity needs a public property named Id that converts to long. Without one,
            // GetProperty returns null and GetValue throws.
            string sql = Convert.ToInt64(entity.GetType().GetProperty("Id").GetValue(entity)) > 0
                ? "UPDATE " + table + " SET " + set + " WHERE id=@Id"
                : "INSERT INTO " + table + " (" + string.Join(",", columns) + ") VALUES (" + string.Join(",", columns.Select(c => "@" + c)) + ")"
                    + (uniqueKey == null ? "" : " ON CONFLICT (" + uniqueKey + ") DO UPDATE SET " + set);
            using (var connection = Open())
                return connection.ExecuteScalar<long>(sql + " RETURNING id", entity);
        }
    }
}
