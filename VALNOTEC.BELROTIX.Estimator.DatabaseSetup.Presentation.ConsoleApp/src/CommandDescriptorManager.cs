/*
 * Builds the subcommand catalogue by reflection when the manager is constructed. Every type in
 * this assembly deriving from CommandDescriptor is created through its parameterless constructor,
 * and lookups then search that list by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public sealed class CommandDescriptorManager : ICommandDescriptorManager
    {
        static List<CommandDescriptor> GetCommandDescriptors()
        {
            List<CommandDescriptor> items = new List<CommandDescriptor>();
            var collection = typeof(CommandDescriptorManager).GetTypeInfo().Assembly.GetTypes()
                .Where((t) => t.GetTypeInfo().IsSubclassOf(typeof(CommandDescriptor)));
            foreach (var type in collection)
            {
                CommandDescriptor instance = null;
                try
                {
                    instance = Activator.CreateInstance(type) as CommandDescriptor;
                }
                catch (Exception ex)
                {
                    // Reflection wraps an exception thrown inside a descriptor constructor, such
                    // as the duplicate-parameter ArgumentException, so the inner exception is
                    // rethrown instead of the wrapper.
                    throw ex.InnerException;
                }
                items.Add(instance);
            }
            return items;
        }

        private List<CommandDescriptor> items = GetCommandDescriptors();

        public CommandDescriptorManager()
        { }

        public CommandDescriptor GetDescriptor(string name)
        {
            // The name match ignores case; returns null when no descriptor matches.
            return items.FirstOrDefault((i) => i.CommandName.Equals(name, StringComparison.CurrentCultureIgnoreCase));
        }

        public IEnumerable<CommandDescriptor> Items { get { return items; } }
    }
}
