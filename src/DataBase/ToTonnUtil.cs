/*
 * Runs one SQL statement that returns no rows on the given SQLite connection, disposing the
 * command afterwards.
 */
using System.Data.SQLite;

namespace Scales.DataBase
{
    internal static class ToTonnUtil
    {
        public static void Execute(SQLiteConnection connection, string sql)
        {
            using (var command = new SQLiteCommand(sql, connection))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
