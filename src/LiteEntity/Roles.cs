/*
 * Entity row for a user role with permission flags for import, export and user creation; its Users
 * set starts empty.
 */
namespace Scales.LiteEntity
{
    using System.Collections.Generic;
    
    public partial class Roles
    {
        public Roles()
        {
            this.Users = new HashSet<Users>();
        }
    
        public long Id { get; set; }
        public string RoleName { get; set; }
        public bool Import { get; set; }
        public bool Export { get; set; }
        public bool CanCreateUser { get; set; }
    
        public virtual ICollection<Users> Users { get; set; }
    }
}
