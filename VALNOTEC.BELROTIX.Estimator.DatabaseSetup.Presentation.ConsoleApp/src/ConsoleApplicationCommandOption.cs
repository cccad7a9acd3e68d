/*
 * Binds a CommandParameter with a template to a command-line option and passes its parsed state to
 * the base assignment path. The option is single-valued or a no-value flag depending on
 * RequiresArgument.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using McMaster.Extensions.CommandLineUtils;
using Microsoft.Extensions.Logging;
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public class ConsoleApplicationCommandOption : ConsoleApplicationCommandParameter
    {
        public ConsoleApplicationCommandOption(IServiceProvider serviceProvider, CommandParameter source)
            : base(serviceProvider, source)
        {
        }

        public CommandOption Option { get; private set; }

        public override void Configure(CommandLineApplication command)
        {
             Option = command.Option(Source.Template, Source.Description, Source.RequiresArgument ? CommandOptionType.SingleValue : CommandOptionType.NoValue);
        }

        protected override void AssignParameterValueCore(CommandContext context, string value)
        {
            // An absent flag is not assigned at all, so omitting --drop leaves DropDBIfExists as
            // it was; a present flag is assigned with a null value.
            if (!Option.HasValue() && !Source.RequiresArgument) return;

            base.AssignParameterValueCore(context, Source.RequiresArgument ? value : null);
        }

        protected override string GetValue()
        {
            if (!Option.HasValue()) return null;

            return Option.Value();
        }
    }
}
