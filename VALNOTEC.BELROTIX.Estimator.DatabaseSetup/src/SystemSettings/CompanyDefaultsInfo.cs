/*
 * Holds default company settings. Each instance gets a fresh Guid id and starts with a built-in
 * placeholder company name, which the setter replaces without any checks.
 */
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SystemSettings {
    public sealed class CompanyDefaultsInfo {
        private const string DefaultCompanyName = "Example Corp";

        private string companyName;

        public CompanyDefaultsInfo() {
            Id = Guid.NewGuid();
            companyName = DefaultCompanyName;
        }

        public Guid Id { get; private set; }
        public string CompanyName {
            get { return companyName; }
            set { companyName = value; }
        }
    }
}
