/*
 * Builds the four built-in security roles: Administrator, Proposal Manager, Estimator and
 * Reviewer. Each has a fixed Id, a name, a description and a list of feature permissions. The
 * roles are exposed as shared static instances and through the SystemRoles list. The static fields
 * are initialized once, in text order, by calling the Create methods. The public Create methods
 * can also be called again to get a separate new instance with the same Id and settings.
 * SysAdminInfo takes its default role from AdministratorRole, and SecurityRoleService.AddRole
 * writes a role and its permissions to a database.
 */
using System;
using System.Collections.Generic;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SecurityRoles
{
    public sealed class SecurityRoleInitialData
    {
        /// <summary>
        /// Static fields run their initializers in the order written, so these four must stay above
        /// SystemRoles or the list would be filled with nulls. Each is a single shared object:
        /// SystemRoles and SysAdminInfo.DefaultSysAdminRole hold the same references, so a change
        /// made through any one of them is seen by all.
        /// </summary>
        public static readonly SecurityRoleInfo AdministratorRole = CreateAdministratorRole();
        public static readonly SecurityRoleInfo ProposalManagerRole = CreateProposalManagerRole();
        public static readonly SecurityRoleInfo EstimatorRole = CreateEstimatorRole();
        public static readonly SecurityRoleInfo ReviewerRole = CreateReviewerRole();

        //=========================================================================

        public static readonly List<SecurityRoleInfo> SystemRoles = new List<SecurityRoleInfo>()
        {
            AdministratorRole,
            ProposalManagerRole,
            EstimatorRole,
            ReviewerRole
        };

        //=========================================================================

        public static SecurityRoleInfo CreateAdministratorRole()
        {
            // The Id is a fixed literal, so every call and every setup produce the same Id.
            // RoleExists matches on Id alone, so it finds this role by that value whatever its
            // name.
            var role = new SecurityRoleInfo {
                Id = new Guid("09b64e19-a8d1-4c3d-a154-b6e5311f5a7e"),
                Name = "Administrator",
                Description = "Administrators configure and maintain the application, provide access to all users, and set role permissions."
            };
            //------------------
            role.SetPermission(SecurityFeature.Proposals                    , PermissionSet.Full);
            // In this role the proposal sections from properties through integration get
            // AccessEdit, while Proposals itself, just above, is Full.
            role.SetPermission(SecurityFeature.ProposalProperties           , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.ProposalInformation          , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.ProposalText                 , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.ProposalIntegration          , PermissionSet.AccessEdit);
            // Local custom resource and task fields are Full here and in Proposal Manager, and
            // Access in Estimator and Reviewer.
            role.SetPermission(SecurityFeature.LocalCustomResourceFields    , PermissionSet.Full);
            role.SetPermission(SecurityFeature.LocalCustomTaskFields        , PermissionSet.Full);
            role.SetPermission(SecurityFeature.ProposalBreakdownStructure   , PermissionSet.Full);
            role.SetPermission(SecurityFeature.Tasks                        , PermissionSet.Full);
            role.SetPermission(SecurityFeature.Resources                    , PermissionSet.Full);
            role.SetPermission(SecurityFeature.ResourceEstimates            , PermissionSet.Full);
            role.SetPermission(SecurityFeature.SOW                          , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.BOE                          , PermissionSet.AccessEdit);
            // Administrator is the only role here that gives Users Full; the other three set it to
            // Empty, as they do for Roles below.
            role.SetPermission(SecurityFeature.Users                        , PermissionSet.Full);
            role.SetPermission(SecurityFeature.Roles                        , PermissionSet.Full);
            role.SetPermission(SecurityFeature.ActivityFeed                 , PermissionSet.Full);
            role.SetPermission(SecurityFeature.SystemFeed                   , PermissionSet.Full);
            // AccessDelete appears only here; every other role sets ActiveSessions to Empty.
            role.SetPermission(SecurityFeature.ActiveSessions               , PermissionSet.AccessDelete);
            role.SetPermission(SecurityFeature.Travels                      , PermissionSet.Full);
            role.SetPermission(SecurityFeature.ProposalConfiguration        , PermissionSet.AccessEdit);
            // DirectCost and TotalPrice are Access in Administrator and Proposal Manager, and
            // Empty in Estimator and Reviewer.
            role.SetPermission(SecurityFeature.DirectCost                   , PermissionSet.Access);
            role.SetPermission(SecurityFeature.TotalPrice                   , PermissionSet.Access);
            // UpdateFromExternalData is Access in all four roles.
            role.SetPermission(SecurityFeature.UpdateFromExternalData       , PermissionSet.Access);
            role.SetPermission(SecurityFeature.TravelEstimates              , PermissionSet.Full);
            // The three travel expense entries use Edit rather than AccessEdit, and all four roles
            // set them alike.
            role.SetPermission(SecurityFeature.TravelExpenseQuantity        , PermissionSet.Edit);
            role.SetPermission(SecurityFeature.TravelExpenseRate            , PermissionSet.Edit);
            role.SetPermission(SecurityFeature.TravelDistribution           , PermissionSet.Edit);
            role.SetPermission(SecurityFeature.BurdenPools                  , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.RateBands                    , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.AccountingCalendars          , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.OverrideProfitFee            , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.ProposalLockStatus           , PermissionSet.Access);
            // ProposalDefaults and CompanyData are AccessEdit only in this role; the other three
            // set both to Empty.
            role.SetPermission(SecurityFeature.ProposalDefaults             , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.CompanyData                  , PermissionSet.AccessEdit);
            // AccessTags is Full here and in Proposal Manager, and Empty in Estimator and
            // Reviewer.
            role.SetPermission(SecurityFeature.AccessTags                   , PermissionSet.Full);
            role.SetPermission(SecurityFeature.AccessTagInfo                , PermissionSet.AccessEdit);
            // Licensing is Full only here; every other role sets it to Empty.
            role.SetPermission(SecurityFeature.Licensing                    , PermissionSet.Full);
            role.SetPermission(SecurityFeature.ProposalTemplates            , PermissionSet.Full);
            // ProposalWorkflow, WorkflowAdmin and WorkflowOverride are set only here and in
            // Proposal Manager; Estimator and Reviewer make no call for them.
            role.SetPermission(SecurityFeature.ProposalWorkflow             , PermissionSet.AccessEdit);
            // The four Workflow entries after ProposalWorkflow only ever get Access, in every role
            // that sets them.
            role.SetPermission(SecurityFeature.WorkflowAdmin                , PermissionSet.Access);
            role.SetPermission(SecurityFeature.WorkflowAdvance              , PermissionSet.Access);
            role.SetPermission(SecurityFeature.WorkflowOverride             , PermissionSet.Access);
            role.SetPermission(SecurityFeature.WorkflowReject               , PermissionSet.Access);
            // Both lock entries are Access in all four roles.
            role.SetPermission(SecurityFeature.ProposalBreakdownStructureLock,PermissionSet.Access);
            role.SetPermission(SecurityFeature.TaskLock                     ,PermissionSet.Access);
            //------------------
            return role;
        }

        /// <summary>
        /// Builds the same permission list as Administrator, feature for feature, except that
        /// Users, Roles, ActiveSessions, ProposalDefaults, CompanyData and Licensing are set to
        /// Empty. A permission change meant for both roles has to be made in both methods.
        /// </summary>
        public static SecurityRoleInfo CreateProposalManagerRole()
        {
            // As in the other roles, a fixed Id makes repeated calls and repeated setups refer to
            // the same role.
            var role = new SecurityRoleInfo
            {
                Id = new Guid("eecaf1c3-eced-4097-82f1-3256294f4a80"),
                Name = "Proposal Manager",
                Description = "With access to BELROTIX CE, Proposal Managers create new proposals and submit completed proposals for pricing."
            };
            //------------------
            role.SetPermission(SecurityFeature.Proposals                    , PermissionSet.Full);
            // ProposalProperties through ProposalIntegration match Administrator's AccessEdit.
            role.SetPermission(SecurityFeature.ProposalProperties           , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.ProposalInformation          , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.ProposalText                 , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.ProposalIntegration          , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.LocalCustomResourceFields    , PermissionSet.Full);
            role.SetPermission(SecurityFeature.LocalCustomTaskFields        , PermissionSet.Full);
            role.SetPermission(SecurityFeature.ProposalBreakdownStructure   , PermissionSet.Full);
            role.SetPermission(SecurityFeature.Tasks                        , PermissionSet.Full);
            role.SetPermission(SecurityFeature.Resources                    , PermissionSet.Full);
            role.SetPermission(SecurityFeature.ResourceEstimates            , PermissionSet.Full);
            role.SetPermission(SecurityFeature.SOW                          , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.BOE                          , PermissionSet.AccessEdit);
            // Users is the first of the six entries where this role drops below Administrator,
            // which gives Full here.
            role.SetPermission(SecurityFeature.Users                        , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.Roles                        , PermissionSet.Empty);
            // Activity and system feeds are Full in all four roles.
            role.SetPermission(SecurityFeature.ActivityFeed                 , PermissionSet.Full);
            role.SetPermission(SecurityFeature.SystemFeed                   , PermissionSet.Full);
            // Administrator has AccessDelete here; this role sets ActiveSessions to Empty, like
            // Estimator and Reviewer.
            role.SetPermission(SecurityFeature.ActiveSessions               , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.Travels                      , PermissionSet.Full);
            role.SetPermission(SecurityFeature.ProposalConfiguration        , PermissionSet.AccessEdit);
            // Access, as in Administrator; Estimator and Reviewer set DirectCost and TotalPrice to
            // Empty.
            role.SetPermission(SecurityFeature.DirectCost                   , PermissionSet.Access);
            role.SetPermission(SecurityFeature.TotalPrice                   , PermissionSet.Access);
            role.SetPermission(SecurityFeature.UpdateFromExternalData       , PermissionSet.Access);
            role.SetPermission(SecurityFeature.TravelEstimates              , PermissionSet.Full);
            role.SetPermission(SecurityFeature.TravelExpenseQuantity        , PermissionSet.Edit);
            role.SetPermission(SecurityFeature.TravelExpenseRate            , PermissionSet.Edit);
            role.SetPermission(SecurityFeature.TravelDistribution           , PermissionSet.Edit);
            role.SetPermission(SecurityFeature.BurdenPools                  , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.RateBands                    , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.AccountingCalendars          , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.OverrideProfitFee            , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.ProposalLockStatus           , PermissionSet.Access);
            // ProposalDefaults and CompanyData go to Empty here, against AccessEdit in
            // Administrator.
            role.SetPermission(SecurityFeature.ProposalDefaults             , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.CompanyData                  , PermissionSet.Empty);
            // AccessTags stays Full as in Administrator, while AccessTagInfo keeps AccessEdit.
            role.SetPermission(SecurityFeature.AccessTags                   , PermissionSet.Full);
            role.SetPermission(SecurityFeature.AccessTagInfo                , PermissionSet.AccessEdit);
            // Licensing is the last of the six reductions; Administrator has Full.
            role.SetPermission(SecurityFeature.Licensing                    , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.ProposalTemplates            , PermissionSet.Full);
            // This role keeps the whole workflow set that Administrator has, including
            // WorkflowAdmin and WorkflowOverride.
            role.SetPermission(SecurityFeature.ProposalWorkflow             , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.WorkflowAdmin                , PermissionSet.Access);
            role.SetPermission(SecurityFeature.WorkflowAdvance              , PermissionSet.Access);
            role.SetPermission(SecurityFeature.WorkflowOverride             , PermissionSet.Access);
            role.SetPermission(SecurityFeature.WorkflowReject               , PermissionSet.Access);
            role.SetPermission(SecurityFeature.ProposalBreakdownStructureLock,PermissionSet.Access);
            role.SetPermission(SecurityFeature.TaskLock                     ,PermissionSet.Access);
            //------------------
            return role;
        }

        /// <summary>
        /// Differs from Proposal Manager in these ways. Proposals is AccessEdit instead of Full.
        /// ProposalIntegration and AccessTagInfo are Access instead of AccessEdit. The two local
        /// custom field entries are Access instead of Full. ProposalTemplates is AccessEdit instead
        /// of Full. DirectCost, TotalPrice, ProposalLockStatus and AccessTags are Empty. It also
        /// sets no ProposalWorkflow, WorkflowAdmin or WorkflowOverride permission.
        /// </summary>
        public static SecurityRoleInfo CreateEstimatorRole()
        {
            // The fixed Id gives every call the same Id, so RoleExists sees a role stored by an
            // earlier setup.
            var role = new SecurityRoleInfo {
                Id = new Guid("823f2786-d436-4319-b257-24d92070a882"),
                Name = "Estimator",
                Description = "Estimators enter data in tasks. They also review and manipulate their assigned proposal inputs through the Collaboration feature."
            };
            //------------------
            role.SetPermission(SecurityFeature.Proposals                        , PermissionSet.AccessEdit);
            // Properties, information and text stay AccessEdit here; Reviewer lowers those three
            // to Access.
            role.SetPermission(SecurityFeature.ProposalProperties               , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.ProposalInformation              , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.ProposalText                     , PermissionSet.AccessEdit);
            // Access here, against AccessEdit in Administrator and Proposal Manager.
            role.SetPermission(SecurityFeature.ProposalIntegration              , PermissionSet.Access);
            // Both local custom field entries are Access here and in Reviewer, against Full in the
            // first two roles.
            role.SetPermission(SecurityFeature.LocalCustomResourceFields        , PermissionSet.Access);
            role.SetPermission(SecurityFeature.LocalCustomTaskFields            , PermissionSet.Access);
            // Breakdown structure, tasks, resources and resource estimates are Full in all four
            // roles.
            role.SetPermission(SecurityFeature.ProposalBreakdownStructure       , PermissionSet.Full);
            role.SetPermission(SecurityFeature.Tasks                            , PermissionSet.Full);
            role.SetPermission(SecurityFeature.Resources                        , PermissionSet.Full);
            role.SetPermission(SecurityFeature.ResourceEstimates                , PermissionSet.Full);
            role.SetPermission(SecurityFeature.SOW                              , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.BOE                              , PermissionSet.AccessEdit);
            // Users, Roles and ActiveSessions are Empty here, as in Proposal Manager and Reviewer.
            role.SetPermission(SecurityFeature.Users                            , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.Roles                            , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.ActivityFeed                     , PermissionSet.Full);
            role.SetPermission(SecurityFeature.SystemFeed                       , PermissionSet.Full);
            role.SetPermission(SecurityFeature.ActiveSessions                   , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.Travels                          , PermissionSet.Full);
            // AccessEdit here; Reviewer is the only role with ProposalConfiguration at Access.
            role.SetPermission(SecurityFeature.ProposalConfiguration            , PermissionSet.AccessEdit);
            // DirectCost and TotalPrice are Empty here and in Reviewer, against Access in the
            // first two roles.
            role.SetPermission(SecurityFeature.DirectCost                       , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.TotalPrice                       , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.UpdateFromExternalData           , PermissionSet.Access);
            role.SetPermission(SecurityFeature.TravelEstimates                  , PermissionSet.Full);
            role.SetPermission(SecurityFeature.TravelExpenseQuantity            , PermissionSet.Edit);
            role.SetPermission(SecurityFeature.TravelExpenseRate                , PermissionSet.Edit);
            role.SetPermission(SecurityFeature.TravelDistribution               , PermissionSet.Edit);
            role.SetPermission(SecurityFeature.BurdenPools                      , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.RateBands                        , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.AccountingCalendars              , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.OverrideProfitFee                , PermissionSet.AccessEdit);
            // ProposalLockStatus is Empty here and in Reviewer, and Access in the first two roles.
            role.SetPermission(SecurityFeature.ProposalLockStatus               , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.ProposalDefaults                 , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.CompanyData                      , PermissionSet.Empty);
            // AccessTags is Empty here, while AccessTagInfo below stays at Access.
            role.SetPermission(SecurityFeature.AccessTags                       , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.AccessTagInfo                    , PermissionSet.Access);
            role.SetPermission(SecurityFeature.Licensing                        , PermissionSet.Empty);
            // ProposalTemplates is AccessEdit here and in Reviewer, against Full in the first two
            // roles.
            role.SetPermission(SecurityFeature.ProposalTemplates                , PermissionSet.AccessEdit);
            // Only WorkflowAdvance and WorkflowReject are set among the workflow entries. With no
            // call for ProposalWorkflow, WorkflowAdmin or WorkflowOverride, those keep whatever a
            // new SecurityRoleInfo holds for them.
            role.SetPermission(SecurityFeature.WorkflowAdvance                  , PermissionSet.Access);
            role.SetPermission(SecurityFeature.WorkflowReject                   , PermissionSet.Access);
            role.SetPermission(SecurityFeature.ProposalBreakdownStructureLock   , PermissionSet.Access);
            role.SetPermission(SecurityFeature.TaskLock                         , PermissionSet.Access);
            //------------------
            return role;
        }

        /// <summary>
        /// Builds the same list as Estimator, entry for entry, except that ProposalProperties,
        /// ProposalInformation, ProposalText and ProposalConfiguration get Access instead of
        /// AccessEdit. A change meant for both roles has to be made in both methods.
        /// </summary>
        public static SecurityRoleInfo CreateReviewerRole()
        {
            // A fixed Id, as in the other three roles.
            var role = new SecurityRoleInfo {
                Id = new Guid("e991bbf0-fbff-45fe-8651-ecc23966acbe"),
                Name = "Reviewer",
                Description = "During the estimating process, Reviewers verify proposal inputs from other people. While performing these peer reviews, they use the Collaboration feature to work closely with Estimators."
            };
            //------------------
            role.SetPermission(SecurityFeature.Proposals                    , PermissionSet.AccessEdit);
            // The first of the four entries where this role sits below Estimator, which has
            // AccessEdit here.
            role.SetPermission(SecurityFeature.ProposalProperties           , PermissionSet.Access);
            role.SetPermission(SecurityFeature.ProposalInformation          , PermissionSet.Access);
            role.SetPermission(SecurityFeature.ProposalText                 , PermissionSet.Access);
            role.SetPermission(SecurityFeature.ProposalIntegration          , PermissionSet.Access);
            role.SetPermission(SecurityFeature.LocalCustomResourceFields    , PermissionSet.Access);
            role.SetPermission(SecurityFeature.LocalCustomTaskFields        , PermissionSet.Access);
            role.SetPermission(SecurityFeature.ProposalBreakdownStructure   , PermissionSet.Full);
            role.SetPermission(SecurityFeature.Tasks                        , PermissionSet.Full);
            role.SetPermission(SecurityFeature.Resources                    , PermissionSet.Full);
            role.SetPermission(SecurityFeature.ResourceEstimates            , PermissionSet.Full);
            // SOW and BOE are AccessEdit in every role.
            role.SetPermission(SecurityFeature.SOW                          , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.BOE                          , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.Users                        , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.Roles                        , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.ActivityFeed                 , PermissionSet.Full);
            role.SetPermission(SecurityFeature.SystemFeed                   , PermissionSet.Full);
            role.SetPermission(SecurityFeature.ActiveSessions               , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.Travels                      , PermissionSet.Full);
            // The fourth difference from Estimator; every other role here has AccessEdit for
            // ProposalConfiguration.
            role.SetPermission(SecurityFeature.ProposalConfiguration        , PermissionSet.Access);
            role.SetPermission(SecurityFeature.DirectCost                   , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.TotalPrice                   , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.UpdateFromExternalData       , PermissionSet.Access);
            role.SetPermission(SecurityFeature.TravelEstimates              , PermissionSet.Full);
            role.SetPermission(SecurityFeature.TravelExpenseQuantity        , PermissionSet.Edit);
            role.SetPermission(SecurityFeature.TravelExpenseRate            , PermissionSet.Edit);
            role.SetPermission(SecurityFeature.TravelDistribution           , PermissionSet.Edit);
            // Burden pools, rate bands, accounting calendars and profit fee override are
            // AccessEdit in all four roles, Reviewer included.
            role.SetPermission(SecurityFeature.BurdenPools                  , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.RateBands                    , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.AccountingCalendars          , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.OverrideProfitFee            , PermissionSet.AccessEdit);
            role.SetPermission(SecurityFeature.ProposalLockStatus           , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.ProposalDefaults             , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.CompanyData                  , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.AccessTags                   , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.AccessTagInfo                , PermissionSet.Access);
            role.SetPermission(SecurityFeature.Licensing                    , PermissionSet.Empty);
            role.SetPermission(SecurityFeature.ProposalTemplates            , PermissionSet.AccessEdit);
            // As in Estimator, only Advance and Reject are set among the workflow entries.
            role.SetPermission(SecurityFeature.WorkflowAdvance              , PermissionSet.Access);
            role.SetPermission(SecurityFeature.WorkflowReject               , PermissionSet.Access);
            role.SetPermission(SecurityFeature.ProposalBreakdownStructureLock,PermissionSet.Access);
            role.SetPermission(SecurityFeature.TaskLock                     ,PermissionSet.Access);
            //------------------
            return role;
        }
    }
}
