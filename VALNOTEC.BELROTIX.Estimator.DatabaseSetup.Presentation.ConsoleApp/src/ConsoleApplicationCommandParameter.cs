/*
 * Adapts a CommandParameter to the command-line parser and produces its final value. Create picks
 * the option or argument adapter, and Configure registers it on a subcommand. After parsing,
 * AssignParameterValue reads the parsed text and prompts on the console when the parameter asks
 * for a value. It then hands the result to CommandParameter.AssignParameter. Configure must run
 * before parsing, and assignment after it.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using McMaster.Extensions.CommandLineUtils;
using Microsoft.Extensions.Logging;
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public abstract class ConsoleApplicationCommandParameter
    {
        protected abstract string GetValue();

        public abstract void Configure(CommandLineApplication command);

        ILogger logger;
        public static ConsoleApplicationCommandParameter Create(IServiceProvider serviceProvider, CommandParameter parameter)
        {
            if (parameter.IsOption)
            {
                return new ConsoleApplicationCommandOption(serviceProvider, parameter);
            }
            else
            {
                return new ConsoleApplicationCommandArgument(serviceProvider, parameter);
            }
        }

        public ConsoleApplicationCommandParameter(IServiceProvider serviceProvider, CommandParameter source)
        {
            this.Source = source;
            logger = serviceProvider.CreateLogger<ConsoleApplicationCommandParameter>();
        }

        public CommandParameter Source { get; private set; }

        public void AssignParameterValue(CommandContext context)
        {
            string value = GetValue();
            // A prompt is shown only for missing values. The security warning is logged only when
            // the value was typed on the command line, never after a prompt.
            if (Source.ShouldRequestValue(value))
            {
                value = RequestParameterValue(context);
            }
            else if (Source.HasSecurityWarningMessage)
            {
                logger.LogWarning(Source.SecurityWarningMessage);
            }
            AssignParameterValueCore(context, value);
        }

        string RequestParameterValue(CommandContext context)
        {
            // Display name "Server" gives the prompt "Server: ", while a default D gives "Database
            // Name(D): " with no space before the bracket. An empty reply later becomes the
            // default.
            var message = Source.DisplayName;
            if (Source.HasDefaultValue(context))
            {
                message += "(" + Source.GetDefaultValue(context) + ")";
            }
            Console.Write(message + ": ");
            if (Source.IsSecureValue)
            {
                return ReadSecureValue();
            }
            else
            {
                return Console.ReadLine();
            }
        }

        /// <summary>
        /// Reads keys without echoing them until Enter. Backspace drops the last character and does
        /// nothing on an empty value; every other key appends its character.
        /// </summary>
        string ReadSecureValue()
        {
            var value = string.Empty;
            while (true)
            {
                var key = Console.ReadKey(true);
                if (key.Key == ConsoleKey.Enter)
                {
                    Console.WriteLine();
                    return value;
                }
                else if (key.Key == ConsoleKey.Backspace)
                {
                    if (value.Length > 0)
                    {
                        value = value.Substring(0, value.Length - 1);
                    }
                }
                else
                {
                    value += key.KeyChar.ToString();
                }
            }
        }

        protected virtual void AssignParameterValueCore(CommandContext context, string value)
        {
            Source.AssignParameter(context, value);
        }

        public bool IsSupported(CommandContext context)
        {
            return Source.IsSupported(context);
        }

        public override string ToString()
        {
            return Source.Name;
        }
    }
}
