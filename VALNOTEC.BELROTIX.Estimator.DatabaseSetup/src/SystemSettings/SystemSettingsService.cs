/*
 * Writes company and report defaults straight into the database through the facade, rather than
 * building script text. Each method checks its arguments in the same order (facade, database name,
 * then values) and inserts the given column values into a fixed table.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using System;
using System.Collections.Generic;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SystemSettings {
    public class SystemSettingsService : ISystemSettingsService {
        public void AddCompanyDefaults(IDatabaseFacade dbFacade, string databaseName, List<DatabaseFieldValue> values) {
            if (dbFacade == null) throw new ArgumentNullException("dbFacade");
            if (!databaseName.HasValue()) throw new DatabaseNameRequiredException();
            if (values == null) throw new ArgumentNullException("values");

            // An empty values list passes the checks; only null is rejected.
            dbFacade.InsertTableData(databaseName, "CompanyData", values);
        }
        public void AddReportDefaults(IDatabaseFacade dbFacade, string databaseName, List<DatabaseFieldValue> values) {
            if (dbFacade == null) throw new ArgumentNullException("dbFacade");
            if (!databaseName.HasValue()) throw new DatabaseNameRequiredException();
            if (values == null) throw new ArgumentNullException("values");

            dbFacade.InsertTableData(databaseName, "ReportDefaults", values);
        }
    }
}
