/*
 * Declares the service's command-line options, each a Property built from one or more regexes, a
 * modifier callback, help text and usually a default Value. Each modifier finds the regex that
 * matches the argument, takes capture group 1 and converts it; the port and process-count
 * modifiers throw InvalidArgumentException when the number cannot be parsed. RuntimeOnlyModifier
 * also writes TrainingPort, so a --training-port value survives only if its modifier runs after
 * that one.
 */
using System.Linq;
using System.Text.RegularExpressions;
using BeldeVia.Common.CommandLine;

namespace BeldeVia.Training.Service
{
	public class RalteFenServiceCommandLineOptions : CommandLineOptionsBase
	{
		public RalteFenServiceCommandLineOptions() : base()
		{
			// The regexes are anchored only at the end and capture a single digit, so --use-http=1
			// yields "1" while --use-http=2 or --use-http=10 does not match; {true} in the help
			// text renders as True.
			UseHTTP = new Property<bool>(new[] { new Regex(@"--use-http=([0-1])$") }, UseHTTPModifier,
					 " --use-http=0 or --use-http=1\n     chose which protocol to use\n" +
						 $"     (default is {true})\n")
			{ Value = true };

			EnableRuntime = new Property<bool>(new[] { new Regex(@"--enable-runtime=([0-1])$") }, EnableRuntimeModifier,
					 " --enable-runtime=0 or --enable-runtime=1\n     for http only, enable runtime service\n" +
						 $"     (default is {false})\n")
			{ Value = false };

			// (.*) takes everything after the equals sign, so --http-address= with nothing after
			// it still matches and sets an empty address.
			HttpAddress = new Property<string>(new[] { new Regex(@"--http-address=(.*)$") }, HttpAddressModifier,
					 " --http-address=http://address:port\n     Sets the http address to which the server is listening to\n" +
						 $"     (default is {DefaultHttpAddress})\n")
			{ Value = DefaultHttpAddress };


			HttpsAddress = new Property<string>(new[] { new Regex(@"--https-address=(.*)$") }, HttpsAddressModifier,
					 " --https-address=https://address:port\n     Sets the https address to which the server is listening to\n" +
						 $"     (default is {DefaultHttpsAddress})\n")
			{ Value = DefaultHttpsAddress };

			// \d+ admits only digit strings, so a minus sign never matches, and the modifier's
			// uint.TryParse bounds the value.
			TrainingPort = new Property<uint>(new[] { new Regex(@"--training-port=(\d+)$") }, TrainingPortModifier,
					 "") { Value = DefaultTrainingPort };

			RuntimePort = new Property<uint>(new[] { new Regex(@"--runtime-port=(\d+)$") }, RuntimePortModifier,
					 "") { Value = DefaultRuntimePort };

			// Either spelling sets the same value; unlike the options above, no default Value is
			// assigned.
			TrainingWorkspacePath = new Property<string>(
				 new[]
					  {
							new Regex(@"--training-workspace-path=(.*)$"),
							new Regex(@"--workspace-path=(.*)$")
					  }, TrainingWorkspaceModifier,
				 " --workspace-path=<path> or\n --training-workspace-path=<path>\n     Sets the directory in which to load and save workspaces\n");

			RuntimeWorkspacePath = new Property<string>(
				 new[]
					  {
							new Regex(@"--runtime-workspace-path=(.*)$")
					  }, RuntimeWorkspaceModifier,
				 " --runtime-workspace-path=<path>\n     Sets the directory in which to load and save runtime workspaces\n");

			// Accepts a bare flag as well as =0 or =1, and the modifier picks whichever of the two
			// regexes matches.
			RuntimeOnly = new Property<bool>(
				 new[]
					  {
							new Regex(@"--runtime-only$"),
							new Regex(@"--runtime-only=([0-1])$")
					  }, RuntimeOnlyModifier,
				 " --runtime-only\n     Starts a runtime-only service listening only for connections to the runtime API. \n     This option conflicts with --workspace-path/--training-workspace-path. \n     As the auto-save feature does not apply to runtime workspaces, --auto-save-interval will be ignored. \n");


			MaxProcessCount = new Property<uint>(new[] { new Regex(@"--max-process-count=(\d+)$") }, MaxProcessCountModifier, string.Empty);

		}

		private void HttpAddressModifier(object input)
		{
			string parameter = (string)input;
			// The matching regex is looked up twice, once for the existence check and once to
			// extract group 1; Enumerable.First throws InvalidOperationException if no regex
			// matches the argument.
			AssertParameterExists(parameter, HttpAddress.Regexes.First(r => r.Match(parameter).Success));
			HttpAddress.Value = HttpAddress.Regexes.First(r => r.Match(parameter).Success).Match(parameter).Groups[1].Value;
		}
		private void UseHTTPModifier(object input)
		{
			string parameter = (string)input;
			AssertParameterExists(parameter, UseHTTP.Regexes.First(r => r.Match(parameter).Success));
			// ParseToBool receives the single captured character, "0" or "1".
			UseHTTP.Value = PrimitiveTypeConverters.ParseToBool(UseHTTP.Regexes.First(r => r.Match(parameter).Success).Match(parameter).Groups[1].Value);
		}

		private void EnableRuntimeModifier(object input)
		{
			string parameter = (string)input;
			AssertParameterExists(parameter, EnableRuntime.Regexes.First(r => r.Match(parameter).Success));
			EnableRuntime.Value = PrimitiveTypeConverters.ParseToBool(EnableRuntime.Regexes.First(r => r.Match(parameter).Success).Match(parameter).Groups[1].Value);
		}

		private void HttpsAddressModifier(object input)
		{
			string parameter = (string)input;
			AssertParameterExists(parameter, HttpsAddress.Regexes.First(r => r.Match(parameter).Success));
			HttpsAddress.Value = HttpsAddress.Regexes.First(r => r.Match(parameter).Success).Match(parameter).Groups[1].Value;
		}

		private void TrainingPortModifier(object input)
        {
            string parameter = (string)input;
            // With only one regex, First() without a predicate returns it whether or not it
            // matches.
            AssertParameterExists(parameter, TrainingPort.Regexes.First());
            uint val;
            // For example --training-port=8081 stores 8081, and --training-port=0 also parses and
            // is stored, while 5000000000 exceeds uint.MaxValue, fails TryParse and reaches the
            // throw.
            if (uint.TryParse(TrainingPort.Regexes.First().Match(parameter).Groups[1].Value, out val))
            {
				TrainingPort.Value = val;
				return;
            }
            throw new InvalidArgumentException($"The argument provided {parameter} could not be parsed to a positive integer");
        }

        private void RuntimePortModifier(object input)
        {
            string parameter = (string)input;
            AssertParameterExists(parameter, RuntimePort.Regexes.First());
            uint val;
            // Same rule as the training port: any digit string that fits in a uint is accepted,
            // zero included.
            if (uint.TryParse(RuntimePort.Regexes.First().Match(parameter).Groups[1].Value, out val))
            {
                RuntimePort.Value = val;
                return;
            }
            throw new InvalidArgumentException($"The argument provided {parameter} could not be parsed to a positive integer");
        }

        private void TrainingWorkspaceModifier(object input)
        {
            string parameter = (string)input;
            AssertParameterExists(parameter, TrainingWorkspacePath.Regexes.First(r => r.Match(parameter).Success));
            // With two regexes the predicate selects the one that matched, so
            // --workspace-path=/data and --training-workspace-path=/data both yield /data.
            TrainingWorkspacePath.Value = TrainingWorkspacePath.Regexes.First(r => r.Match(parameter).Success).Match(parameter).Groups[1].Value;
        }

        private void RuntimeWorkspaceModifier(object input)
        {
            string parameter = (string)input;
            AssertParameterExists(parameter, RuntimeWorkspacePath.Regexes.First());
            // There is only one regex, so the unfiltered First() used for the check is the same
            // one the predicate finds.
            RuntimeWorkspacePath.Value = RuntimeWorkspacePath.Regexes.First(r => r.Match(parameter).Success).Match(parameter).Groups[1].Value;
        }

        private void RuntimeOnlyModifier(object input)
        {
            string parameter = (string)input;
            // A bare --runtime-only matches only the first regex, which has no capture group,
            // while --runtime-only=0 or =1 matches only the second; DoesParameterExist then
            // decides between parsing the captured digit and setting true.
            if (DoesParameterExist(parameter, RuntimeOnly.Regexes.First(r => r.Match(parameter).Success)))
            {
                RuntimeOnly.Value = PrimitiveTypeConverters.ParseToBool(RuntimeOnly.Regexes.First(r => r.Match(parameter).Success).Match(parameter).Groups[1].Value);
            }
            else
            {
                RuntimeOnly.Value = true;
            }
			// Setting TrainingPort to 0 replaces the 46892 default whenever runtime-only is on,
			// and also replaces a port set by an earlier --training-port.
			if (RuntimeOnly.Value)
				TrainingPort.Value = 0; // Doesn't open the port as it is not needed
        }

        private void MaxProcessCountModifier(object input)
        {
            string parameter = (string)input;
            AssertParameterExists(parameter, MaxProcessCount.Regexes.First());
            uint val;
            // The extra val > 0 test means --max-process-count=0 parses as 0 but still reaches the
            // throw.
            if (uint.TryParse(MaxProcessCount.Regexes.First().Match(parameter).Groups[1].Value, out val) && val > 0)
            {
                MaxProcessCount.Value = val;
                return;
            }
            throw new InvalidArgumentException($"The argument provided {parameter} could not be parsed to a positive integer");
        }
        #region properties
        public Property<string> HttpAddress { get; protected set; }
		public Property<bool> EnableRuntime { get; protected set; }
		public Property<bool> UseHTTP { get; protected set; }
        public static string DefaultHttpAddress => "http://localhost:8080";


		public Property<string> HttpsAddress { get; protected set; }
		public static string DefaultHttpsAddress => "";




		public Property<uint> TrainingPort { get; protected set; }
        public static uint DefaultTrainingPort => 46892;


		public Property<uint> RuntimePort { get; protected set; }
        /// <summary>
        /// The runtime default, 46893, sits one above the training default of 46892.
        /// </summary>
        public static uint DefaultRuntimePort => 46893;


		public Property<string> TrainingWorkspacePath { get; protected set; }


        public Property<string> RuntimeWorkspacePath { get; protected set; }


        public Property<bool> RuntimeOnly { get; protected set; }


        public Property<uint> MaxProcessCount { get; protected set; }
        #endregion
    }
}
