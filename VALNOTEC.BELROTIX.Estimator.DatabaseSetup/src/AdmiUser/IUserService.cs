/*
 * Declares user operations against a named database through a facade: checking whether a user
 * exists and adding one.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.AdmiUser
{
    public interface IUserService
    {
        void AddUser(IDatabaseFacade facade, string databaseName, SysAdminInfo userInfo);
        bool UserExists(IDatabaseFacade facade, string databaseName, SysAdminInfo userInfo);
    }
}
