/*
 * Guard methods for the setup's entities. A missing value raises PropertyValueIsRequiredException,
 * while a value that is too long, ill-formed or holds disallowed characters raises
 * ArgumentException. The string checks build on EnsureHasValue, which counts white space as
 * missing, and on EnsureMaxLength.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions
{
    public sealed class PropertyValueIsRequiredException : Exception
    {
        public PropertyValueIsRequiredException(string propertyName)
            : base(propertyName + " is required.")
        {
        }
    }

    /// <summary>
    /// Checks for values set on the setup's entities; each throws with the property's name in its
    /// message.
    /// </summary>
    public static class ValidationHelpers
    {
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static void EnsureValidId(this Guid id, string propertyName)
        {
            // Guid.Empty counts as missing.
            id.EnsureHasValue(() => new PropertyValueIsRequiredException(propertyName));
        }

        public static void EnsureValidEmail(string email, string propertyName)
        {
            email.EnsureHasValue(propertyName);
            email.EnsureMaxLength(255, propertyName);
            // Reached only for non-blank text, so IsMatch is never given null.
            if (!EmailPattern.IsMatch(email))
            {
                throw new ArgumentException($"{propertyName} '{email}' is not a valid e-mail address.");
            }
        }

        public static void EnsureValidPassword(string password, string propertyName)
        {
            password.EnsureHasValue(propertyName);
        }

        public static void EnsureValidUserName(string name, string propertyName)
        {
            name.EnsureHasValue(propertyName);
            name.EnsureMaxLength(255, propertyName);
        }

        public static void EnsureHasValue(this Guid id, Func<Exception> createException)
        {
            if (id == Guid.Empty)
            {
                // The caller's factory builds the exception, and only when the check fails.
                throw createException();
            }
        }

        public static void EnsureHasValue(this string value, string propertyName)
        {
            if (!StringUtils.HasValue(value))
            {
                throw new PropertyValueIsRequiredException(propertyName);
            }
        }

        /// <summary>
        /// A null value has no length and passes.
        /// </summary>
        public static void EnsureMaxLength(this string value, int maxLength, string propertyName)
        {
            // Only a strictly longer value fails: with a limit of 255, a 255-character value
            // passes and a 256-character one throws.
            if (value != null && value.Length > maxLength)
            {
                throw new ArgumentException($"{propertyName} is longer than {maxLength} characters.");
            }
        }

        /// <summary>
        /// Letters, digits, spaces and - _ . , ' &amp; ( ) are allowed.
        /// </summary>
        public static void EnsureAllValidCharacters(this string value, string propertyName)
        {
            // Null and empty pass. IsLetterOrDigit admits letters of any script, so "O'Neil & Co."
            // passes and "a/b" fails.
            if (value != null && !value.All(c => char.IsLetterOrDigit(c) || c == ' ' || "-_.,'&()".IndexOf(c) >= 0))
            {
                throw new ArgumentException($"{propertyName} has characters that are not allowed.");
            }
        }

        public static void EnsureIsNotContainedWithinParenthesis(this string value, string propertyName)
        {
            // The value is trimmed first, so " (x) " throws. Only the first and last characters
            // are tested, so "(a) and (b)" throws while "(a) b" passes.
            var trimmed = value?.Trim();
            if (trimmed != null && trimmed.StartsWith("(") && trimmed.EndsWith(")"))
            {
                throw new ArgumentException($"{propertyName} can't be enclosed in parentheses.");
            }
        }
    }
}
