using System.Data.Entity;

namespace Scales.LiteEntity
{
    public class SqlDataBase : SqLiteDataBase
    {
        public SqlDataBase(string connString) : base()
        {

        }
        public SqlDataBase(string conectionString, bool test)
            : base(conectionString)
        {

        }
        public SqlDataBase() : base()
        {

        }
    }
}
