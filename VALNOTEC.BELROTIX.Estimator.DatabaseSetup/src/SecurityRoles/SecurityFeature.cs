/*
 * Enumerates the features used by the security role code, with values set by C# implicit numbering
 * from the explicitly given starts.
 */
namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SecurityRoles
{
    /// <summary>
    /// These are sequential int values, not bit flags, so combining two with OR can give the value
    /// of a different member.
    /// </summary>
    public enum SecurityFeature
    {
        /// <summary>
        /// Proposals is 0, so ProposalProperties is 1 and ProposalInformation is 2.
        /// </summary>
        Proposals = 0,
        ProposalProperties,
        ProposalInformation,
        /// <summary>
        /// The explicit 4 means no member has the value 3, and ProposalIntegration follows as 5.
        /// </summary>
        ProposalText = 4,
        ProposalIntegration,
        LocalCustomResourceFields,
        LocalCustomTaskFields,
        ProposalBreakdownStructure,
        Tasks,
        Resources,
        ResourceEstimates,
        SOW,
        BOE,
        Users,
        Roles,
        ActiveSessions,
        ActivityFeed,
        SystemFeed,
        Travels,
        ProposalConfiguration,
        DirectCost,
        UpdateFromExternalData,
        TravelEstimates,
        TravelExpenseQuantity,
        TravelExpenseRate,
        TravelDistribution,
        BurdenPools,
        RateBands,
        AccountingCalendars,
        TotalPrice,
        OverrideProfitFee,
        ProposalLockStatus,
        ProposalDefaults,
        CompanyData,
        AccessTags,
        AccessTagInfo,
        Licensing,
        ProposalTemplates,
        ProposalWorkflow,
        WorkflowAdmin,
        WorkflowAdvance,
        WorkflowReject,
        WorkflowOverride,
        ProposalBreakdownStructureLock,
        /// <summary>
        /// Counting on from ProposalText at 4, TaskLock ends at 45.
        /// </summary>
        TaskLock
    }
}
