/*
 * Entity row for an application user, with login, password fields, role id and blocked and deleted
 * flags. Roles is the linked role and Weighings the user's weighings, which start empty.
 */
namespace Scales.LiteEntity
{
    using System.Collections.Generic;
    
    public partial class Users
    {
        public Users()
        {
            this.Weighings = new HashSet<Weighings>();
        }
    
        public long Id { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public long PasswordLength { get; set; }
        public long Role { get; set; }
        public bool Blocked { get; set; }
        public bool Deleted { get; set; }
    
        public virtual Roles Roles { get; set; }
        public virtual ICollection<Weighings> Weighings { get; set; }
    }
}
