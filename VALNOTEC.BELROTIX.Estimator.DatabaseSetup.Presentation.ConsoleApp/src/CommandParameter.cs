/*
 * Base for one command parameter, carrying its name, prompt label, help text and optional option
 * template. Subclasses override small hooks to decide support, default value, whether a value is
 * needed, masking and warning text. AssignParameter is the single entry that writes a value into
 * the CommandContext. The before-hook sees the raw value, then an empty value is replaced by the
 * default, then the subclass stores the result. A non-empty template makes the parameter an
 * option; otherwise it is a positional argument.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public abstract class CommandParameter : IEquatable<CommandParameter>
    {
        /// <summary>
        /// Name, description and display name must be non-blank; the template may be null.
        /// </summary>
        public CommandParameter(string name, string displayName, string description, string optionTemplate = null)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("Required.", nameof(name));
            }
            if (string.IsNullOrWhiteSpace(description))
            {
                throw new ArgumentException("Required.", nameof(description));
            }
            if (string.IsNullOrWhiteSpace(displayName))
            {
                throw new ArgumentException("Required.", nameof(displayName));
            }
            this.Name = name;
            this.Description = description;
            this.DisplayName = displayName;
            this.Template = optionTemplate;
        }

        public string Name { get; private set; }

        public string DisplayName { get; private set; }

        public string Description { get; private set; }

        public string Template { get; private set; }

        public void AssignParameter(CommandContext context, string value)
        {
            // Runs on the raw input before any default is applied, so a hook can tell whether the
            // user actually supplied a value.
            OnBeforeAssignParameterValue(context, value);

            string defaultValue = GetDefaultValueCore(context);

            // For example, value null with default "System Administrator" assigns the default, and
            // value "Ops" assigns "Ops"; with no default, the empty value passes through
            // unchanged.
            string valueToAssign = !StringUtils.HasValue(value) && StringUtils.HasValue(defaultValue) ? defaultValue : value;

            AssignParameterCore(context, valueToAssign);
        }

        protected abstract void AssignParameterCore(CommandContext context, string value);

        /// <summary>
        /// Arguments, and options that take a value, are prompted for only when none was given;
        /// flags are never prompted for.
        /// </summary>
        public virtual bool ShouldRequestValue(string value)
        {
            return (!IsOption || RequiresArgument) && !StringUtils.HasValue(value);
        }

        public bool IsSupported(CommandContext context)
        {
            return GetIsSupported(context);
        }

        protected virtual bool GetIsSupported(CommandContext context)
        {
            return true;
        }

        public bool RequiresArgument
        {
            // A positional argument never reports RequiresArgument; an option requires one unless
            // a subclass turns it into a flag.
            get { return IsOption && GetRequiresArgument(); }
        }

        protected virtual bool GetRequiresArgument()
        {
            return true;
        }

        public bool IsOption
        {
            get { return GetIsOption(); }
        }

        protected virtual bool GetIsOption()
        {
            return StringUtils.HasValue(Template);
        }

        public bool IsSecureValue
        {
            get { return GetIsSecureValue(); }
        }

        protected virtual bool GetIsSecureValue()
        {
            return false;
        }

        public string GetDefaultValue(CommandContext context)
        {
            return GetDefaultValueCore(context);
        }

        protected virtual string GetDefaultValueCore(CommandContext context)
        {
            return null;
        }

        public bool HasDefaultValue(CommandContext context)
        {
            return StringUtils.HasValue(GetDefaultValueCore(context));
        }

        public string SecurityWarningMessage
        {
            get { return GetSecurityWarningMessage(); }
        }

        protected virtual string GetSecurityWarningMessage()
        {
            return null;
        }

        public bool HasSecurityWarningMessage
        {
            // The console layer logs this text only when the value came from the command line
            // rather than from a prompt.
            get { return StringUtils.HasValue(SecurityWarningMessage); }
        }

        protected virtual void OnBeforeAssignParameterValue(CommandContext context, string value)
        { }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CommandParameter);
        }

        public bool Equals(CommandParameter other)
        {
            // Equality is by Name ignoring case, matching how descriptors detect repeated
            // parameters.
            return other != null && other.Name.Equals(Name, StringComparison.CurrentCultureIgnoreCase);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }
}
