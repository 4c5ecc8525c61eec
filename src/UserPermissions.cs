/*
 * Keeps a user's permissions as a set of category names for fast membership checks; InitializeSet
 * rebuilds it from permission records and a category map, and ContainsPermission queries it.
 */
namespace TELTATRO.CloudKit
{
    using TELTATRO.CloudKit.Models.Permissions;
    using PermissionCategoryModel = TELTATRO.CloudKit.Domain.Permissions.PermissionCategory;
    using System.Collections.Concurrent;
    using System.Collections.Generic;

    public class UserPermissions
    {
        #region Class Variables

        private HashSet<string> mSet;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public UserPermissions()
        {
            this.mSet = new HashSet<string>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes a new hash set 
        /// </summary>
        /// <param name="permissions">the user's permissions</param>
        public void InitializeSet(List<PermissionModel> permissions, ConcurrentDictionary<int, PermissionCategoryModel> permissionsMap)
        {
            var hash = new HashSet<string>();
            // If either input is null the set stays empty, so every later query returns false.
            if (permissions != null && permissionsMap != null)
            {
                foreach (PermissionModel t in permissions)
                {
                    // Unmapped category ids are skipped: ids 3 and 7 with only 3 mapped add one
                    // name, and repeated names collapse into one.
                    if (permissionsMap.TryGetValue(t.PermissionCategoryId, out PermissionCategoryModel matchedPermission))
                    {
                        hash.Add(matchedPermission.Name);
                    }
                }
            }
            // The new set is swapped in only after it is fully built, replacing the previous one.
            this.mSet = hash;
        }

        /// <summary>
        /// Determines if the user has the specified
        /// permission
        /// </summary>
        /// <param name="permission">permission to be queried</param>
        /// <returns>bool</returns>
        public bool ContainsPermission(string permission)
        {
            if (this.mSet == null) return false;
            // Uses the default string comparer, so the match is case-sensitive.
            return this.mSet.Contains(permission);
        }

        #endregion
    }
}
