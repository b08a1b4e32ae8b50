/*
 * Tests the command-line parser against one declaration of three arguments: an integer, an option
 * limited to "fast" and "slow", and a text argument. Each test builds a fresh declaration with
 * Declare, parses an argument array, and checks typed values, argument state or the reported error
 * text.
 */
using ValreNex.Utilities;
using Xunit;

namespace ConfigurationManager.Tests.Config
{
    /// <summary>
    /// 008: command lines parsed into declared, typed arguments.
    /// </summary>
    public class CommandLineParsingTests
    {
        private static CommandLine Declare()
        {
            return new CommandLine(
                new CommandLineArgument("count", new CommandLineArgumentTypeInteger()),
                new CommandLineArgument("mode", new CommandLineArgumentTypeOption(new[] { "fast", "slow" }, "slow", "fast")),
                new CommandLineArgument("name", new CommandLineArgumentType("none")));
        }

        [Fact]
        public void TypedArgumentsAreParsedWithDefaultsAndImplicitValues()
        {
            CommandLine commandLine = Declare();

            // Mixes the "-name=value" form with a bare "/name", so both prefixes are exercised.
            Arguments parsed = commandLine.ProcessArguments(new[] { "-count=12", "/mode" });

            Assert.Equal(12, commandLine["count"].TypedValue);
            // The bare /mode, given no value, is expected to read "fast", not the other listed
            // choice.
            Assert.Equal("fast", commandLine["mode"].Value);
            Assert.Equal("fast", parsed["mode"]);
            Assert.False(commandLine["name"].Present);
            Assert.Equal("none", commandLine["name"].Value);
        }

        [Fact]
        public void InvalidAndMissingArgumentsAreReported()
        {
            CommandLine commandLine = Declare();

            var ex = Assert.Throws<CommandLineArgumentException>(() => commandLine.ProcessArguments(new[] { "--mode:medium" }));

            // Two errors: "count" is absent and "medium" is not an allowed mode.
            Assert.Equal(2, ex.CommandLineErrors.Count);
            Assert.Contains("Argument 'count' with value '<none>': Required argument is missing", ex.Message);
            Assert.Contains("Argument 'mode' with value 'medium': Argument value is invalid, expected: fast,slow", ex.Message);
            Assert.Equal(CommandLineArgumentState.Invalid, commandLine["mode"].State);
        }

        [Fact]
        public void UnknownArgumentIsRejected()
        {
            var ex = Assert.Throws<CommandLineArgumentException>(() => Declare().ProcessArguments(new[] { "-count=1", "-verbose" }));

            // A bare undeclared flag shows up in the message with the value 'true'.
            Assert.Contains("Argument 'verbose' with value 'true': The argument is not recognized", ex.Message);
        }
    }
}
