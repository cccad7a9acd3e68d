/*
 * Binds a CommandParameter without a template to a single-valued positional argument of the
 * subcommand and reads its parsed text back.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using McMaster.Extensions.CommandLineUtils;
using Microsoft.Extensions.Logging;
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public class ConsoleApplicationCommandArgument : ConsoleApplicationCommandParameter
    {
        public ConsoleApplicationCommandArgument(IServiceProvider serviceProvider, CommandParameter source)
            : base(serviceProvider, source)
        {
        }

        public CommandArgument Argument { get; private set; }

        public override void Configure(CommandLineApplication command)
        {
            Argument = command.Argument(Source.DisplayName, Source.Description, false);
        }
            
        protected override string GetValue()
        {
            // Null until Configure has run or when the argument was not given, which makes the
            // base class prompt for it.
            return Argument?.Value;
        }
    }
}
