/*
 * Base for subcommand definitions. A subclass passes a name and description and registers its
 * parameters in its constructor. That list order later becomes the order in which values are
 * assigned and prompted for. Descriptors compare equal by name, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public abstract class CommandDescriptor : IEquatable<CommandDescriptor>
    {
        public CommandDescriptor(string name, string description)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("Required.", nameof(name));
            }
            if (string.IsNullOrWhiteSpace(description))
            {
                throw new ArgumentException("Required.", nameof(description));
            }
            this.parameters = new List<CommandParameter>();
            this.CommandName = name;
            this.CommandDescription = description;
        }

        public string CommandName { get; private set; }

        public string CommandDescription { get; private set; }

        List<CommandParameter> parameters;

        public IEnumerable<CommandParameter> Parameters { get { return parameters; } }

        public void AddParameter(CommandParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }
            // Contains uses CommandParameter.Equals, so a second parameter with the same Name in
            // any letter case is rejected as a duplicate.
            if (parameters.Contains(parameter))
            {
                throw new ArgumentException("Duplicate parameter.");
            }
            // Option templates are compared as whole strings ignoring case, so "-d|--dbname <x>"
            // and "-D|--DBNAME <x>" collide; positional arguments skip this check.
            if (parameter.IsOption && Parameters.Any((p) => p.IsOption && p.Template?.ToLower() == parameter.Template?.ToLower()))
            {
                throw new ArgumentException("Duplicate template " + parameter.Template + ".");
            }
            parameters.Add(parameter);
        }

        public override string ToString()
        {
            return CommandName;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CommandDescriptor);
        }

        public bool Equals(CommandDescriptor other)
        {
            return other != null && other.CommandName.Equals(this.CommandName, StringComparison.CurrentCultureIgnoreCase);
        }

        public override int GetHashCode()
        {
            return this.CommandName.GetHashCode();
        }
    }
}
