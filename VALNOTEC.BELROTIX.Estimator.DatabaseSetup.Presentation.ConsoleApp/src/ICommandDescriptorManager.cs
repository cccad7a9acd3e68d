/*
 * Lookup of the discovered subcommand descriptors, by name or as a full list.
 */
using System.Collections.Generic;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public interface ICommandDescriptorManager
    {
        CommandDescriptor GetDescriptor(string name);

        IEnumerable<CommandDescriptor> Items { get; }
    }
}
