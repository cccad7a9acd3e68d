/*
 * Signals that no version information could be found, with a fixed message.
 */
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public sealed class NoVersionInformationFoundException : Exception
    {
        public NoVersionInformationFoundException() : base("No version information found.") { }
    }
}
