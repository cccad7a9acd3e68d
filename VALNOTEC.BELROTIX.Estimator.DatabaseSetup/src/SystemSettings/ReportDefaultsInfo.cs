/*
 * Holds default report settings under a fresh Guid id and serializes them to JSON for storage.
 */
using Newtonsoft.Json;
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SystemSettings {
    public sealed class ReportDefaultsInfo {
        /// <summary>
        /// Every ReportDefaultsInfo shares this one instance. A change made through Defaults on one
        /// object shows in all of them and in GetSerializedData.
        /// </summary>
        private static readonly ReportDefaults defaults = new ReportDefaults();

        public ReportDefaultsInfo() {
            Id = Guid.NewGuid();
            Defaults = defaults;
        }

        public Guid Id { get; private set; }
        public ReportDefaults Defaults { get; private set; }

        /// <summary>
        /// Newtonsoft.Json writes both public properties of the shared instance, ReportFooter and
        /// HeadLines.
        /// </summary>
        public string GetSerializedData() { return JsonConvert.SerializeObject(defaults); }

        [Serializable]
        public sealed class ReportDefaults {
            private const string DefaultReportFooter = "Company Private";
            private const string headLine1 = "[Company Name]";
            private const string headLine2 = "[Report Name] Report";

            private string[] headLines;
            private string reportFooter;

            public ReportDefaults() {
                reportFooter = DefaultReportFooter;
                // There are four heading lines: two template lines followed by two empty strings.
                headLines = new[] { headLine1, headLine2, "", "" };
            }
            public string ReportFooter {
                get { return reportFooter; }
                set { reportFooter = value; }
            }
            public string[] HeadLines {
                get { return headLines; }
                set { headLines = value; }
            }
        }
    }
}
