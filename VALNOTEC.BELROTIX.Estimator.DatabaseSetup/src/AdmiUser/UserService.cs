/*
 * Stores a system administrator account in a named database through an IDatabaseFacade and checks
 * whether one is already there. AddUser hashes the password with a fresh salt, inserts the User
 * row, and then inserts a UserTaggable row that points back to it through SourceId. UserExists
 * searches User rows by Email. AddUser does no duplicate check of its own, so callers that need
 * one account per email run UserExists first.
 */
using System;
using System.Collections.Generic;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.AdmiUser
{
    public class UserService : IUserService
    {
        public void AddUser(IDatabaseFacade dbFacade, string databaseName, SysAdminInfo userInfo)
        {
            if (dbFacade == null)
                throw new ArgumentNullException(nameof(dbFacade));

            // A missing database name fails with DatabaseNameRequiredException instead of an
            // argument exception; the same three checks open UserExists.
            if (!StringUtils.HasValue(databaseName))
                throw new DatabaseNameRequiredException();

            if (userInfo == null)
                throw new ArgumentNullException(nameof(userInfo));

            //------------------
            HashGenerator hashGenerator = new HashGenerator();
            // A new salt is made on every call, so the same password added twice yields different
            // hashes. The salt is stored next to the hash so that the hash can be recomputed from
            // the password later.
            var salt = new SaltGenerator(8, 8).GetSalt();
            var hash = hashGenerator.ComputeHash(userInfo.Password, salt);

            //------------------
            var fieldValues = new List<DatabaseFieldValue>()
            {
                new DatabaseFieldValue(new DatabaseFieldInfo("Id", DatabaseFieldType.Guid),               userInfo.Id),
                new DatabaseFieldValue(new DatabaseFieldInfo("Name", DatabaseFieldType.String),           userInfo.Name),
                new DatabaseFieldValue(new DatabaseFieldInfo("Email", DatabaseFieldType.String),          userInfo.Email),
                new DatabaseFieldValue(new DatabaseFieldInfo("Password", DatabaseFieldType.Binary),       hash),
                new DatabaseFieldValue(new DatabaseFieldInfo("Salt", DatabaseFieldType.Binary),           salt),
                new DatabaseFieldValue(new DatabaseFieldInfo("Disabled", DatabaseFieldType.Boolean),      0),
                new DatabaseFieldValue(new DatabaseFieldInfo("LoginCount", DatabaseFieldType.Integer),    0),
                new DatabaseFieldValue(new DatabaseFieldInfo("LoginType", DatabaseFieldType.Integer),     0),
                new DatabaseFieldValue(new DatabaseFieldInfo("SecurityRoleId", DatabaseFieldType.Guid),   userInfo.Role.Id),
                new DatabaseFieldValue(new DatabaseFieldInfo("ExternalId", DatabaseFieldType.String),     DBNull.Value),
            };

            // Only the hash and salt reach the table, never userInfo.Password itself. Disabled,
            // LoginCount and LoginType start at 0, and ExternalId starts at DBNull.Value.
            dbFacade.InsertTableData(databaseName, "User", fieldValues);

            //------------------
            var taggableValues = new List<DatabaseFieldValue>()
            {
                new DatabaseFieldValue(new DatabaseFieldInfo("Id", DatabaseFieldType.Guid), Guid.NewGuid()),
                new DatabaseFieldValue(new DatabaseFieldInfo("SourceId", DatabaseFieldType.Guid), userInfo.Id)
            };

            // Written after the User row; its SourceId carries userInfo.Id, and its own Id is a
            // new Guid.
            dbFacade.InsertTableData(databaseName, "UserTaggable", taggableValues);
        }

        //----------------------------------------------------------------------
        public bool UserExists(IDatabaseFacade dbFacade, string databaseName, SysAdminInfo userInfo)
        {
            if (dbFacade == null)
                throw new ArgumentNullException(nameof(dbFacade));

            if (!StringUtils.HasValue(databaseName))
                throw new DatabaseNameRequiredException();

            if (userInfo == null)
                throw new ArgumentNullException(nameof(userInfo));

            //------------------
            var conditions = new List<DatabaseQueryCondition>()
            {    
                new DatabaseQueryCondition(new DatabaseFieldInfo("Email", DatabaseFieldType.String), DatabaseConditionType.And, DatabaseConditionComparison.Equal) { Value = userInfo.Email }    
            };

            // Only Email is matched, so an account with another Id but the same email counts as
            // existing.
            return dbFacade.TableHasData(databaseName, "User", conditions);
        }
    }
}
