/*
 * Bit flags for the actions Access, Edit, Add and Delete, stored in a short, with named
 * combinations of them.
 */
namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SecurityRoles
{
    public enum PermissionSet : short
    {
        Access = 1 << 0,
        Edit = 1 << 1,
        Add = 1 << 2,
        Delete = 1 << 3,
        Empty = 0,
        /// <summary>
        /// Full is 1|2|4|8, which is 15.
        /// </summary>
        Full = Access | Edit | Add | Delete,
        AccessEdit = Access | Edit,
        AccessEditDelete = Access | Edit | Delete,
        AccessEditAdd = Access | Edit | Add,
        /// <summary>
        /// AccessDelete is 1|8, which is 9; it leaves out Edit and Add.
        /// </summary>
        AccessDelete = Access | Delete,


    }
}
