/*
 * Declares how company defaults and report defaults are added to a named database through a
 * facade, each given as a list of DatabaseFieldValue items.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using System.Collections.Generic;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SystemSettings
{
    public interface ISystemSettingsService
    {
        void AddCompanyDefaults(IDatabaseFacade facade, string databaseName, List<DatabaseFieldValue> companyDefaultsInfo);
        void AddReportDefaults(IDatabaseFacade facade, string databaseName, List<DatabaseFieldValue> reportDefaultsInfo);
    }
}
