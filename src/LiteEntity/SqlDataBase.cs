/*
 * Context variants that differ only in how the entity connection string is obtained.
 */
using System.Data.Entity;

namespace Scales.LiteEntity
{
    public class SqlDataBase : SqLiteDataBase
    {
        /// <summary>
        /// Wraps a plain SQLite connection string in an entity connection string that points at the
        /// embedded SqLite csdl, ssdl and msl resources.
        /// </summary>
        public SqlDataBase(string connString)
            : base($"metadata=res://*/LiteEntity.SqLite.csdl|res://*/LiteEntity.SqLite.ssdl|res://*/LiteEntity.SqLite.msl;provider=System.Data.SQLite.EF6;provider connection string='{connString}'")
        {

        }
        /// <summary>
        /// The flag only selects this overload; the string is passed on unchanged.
        /// </summary>
        public SqlDataBase(string connectionString, bool isEntityConnectionString)
            : base(connectionString)
        {

        }
        public SqlDataBase() : base()
        {

        }
    }
}
