/*
 * Defines a role with its export, import and user-creation rights, and a fixed set of three
 * built-in roles.
 */
using System.Collections.Generic;

namespace Scales.Models
{
    public class RoleModel
    {
        public bool CanCreateUser { get; set; }
        public bool Export { get; set; }
        public int Id { get; set; }
        public bool Import { get; set; }
        public string RoleName { get; set; }

        /// <summary>
        /// Integer mirrors of the bool rights, 1 for true and 0 for false.
        /// </summary>
        public int ImportInt { get { return Import ? 1 : 0; } }
        public int ExportInt { get { return Export ? 1 : 0; } }
        public int CanCreateUserInt {get { return CanCreateUser ? 1 : 0; } }
    }

    public class RolesCollection
    {
        /// <summary>
        /// Builds a fresh list on every read, so edits to the returned roles are not kept between
        /// reads.
        /// </summary>
        public static List<RoleModel> Reles
        {
            get { return GetRoles(); }
        }

        private static List<RoleModel> GetRoles()
        {
            // The admin has all three rights, the manager can only export, and the user has none.
            // Each Id comes from the UserRoles value.
            return new List<RoleModel>
            {
                new RoleModel { Id = (int)UserRoles.Admin, RoleName = "Админ", Export = true, Import = true, CanCreateUser = true},
                new RoleModel {Id = (int)UserRoles.Manager, RoleName = "Менаджер", Export = true, Import = false, CanCreateUser = false},
                new RoleModel {Id = (int)UserRoles.User, RoleName = "Пользователь", Export = false, Import = false, CanCreateUser = false},
            };
        }
    }
}
