/*
 * Signals that a required database name was not supplied, with a fixed message.
 */
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public sealed class DatabaseNameRequiredException : Exception
    {
        public DatabaseNameRequiredException() : base("Database name required.") { }
    }
}
