/*
 * Produces random salt bytes whose length is picked between the configured bounds.
 */
using System;
using System.Security.Cryptography;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public sealed class SaltGenerator
    {
        private int min;
        private int max;

        public SaltGenerator(int min, int max)
        {
            // Both bounds must be positive and min cannot exceed max; equal bounds are allowed.
            if (min <= 0) { throw new ArgumentOutOfRangeException("min should be greater than zero"); }
            if (max <= 0) { throw new ArgumentOutOfRangeException("max should be greater than zero"); }
            if (min > max) { throw new ArgumentOutOfRangeException($"Min: {min}, Max: {max}"); }

            this.min = min;
            this.max = max;
        }

        public byte[] GetSalt()
        {
            // Next excludes max, so bounds 16 and 32 give lengths 16 to 31, and equal bounds
            // always give exactly min.
            var length = new Random().Next(min, max);

            var result = new byte[length];

            var random = RandomNumberGenerator.Create();

            random.GetBytes(result);

            return result;
        }
    }
}
