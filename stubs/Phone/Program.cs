// Stand-in for an Android phone (none here): the command loop that drives Phone from standard input.
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Phone
{
    /// <summary>
    /// Launches the app, prints its screen, then runs each tap, type, swipe or wait line from
    /// standard input and prints the screen again; bad lines get the usage text, failures a "!!"
    /// message. It stops on quit, end of input or the app quitting, exiting 1 only if launch fails.
    /// </summary>
    public static class Program
    {
        private const string Usage = "usage: tap N | type N text | swipe N | wait SECONDS | quit";

        private static readonly Regex Command = new Regex(@"^(tap|swipe|wait|type)\s+(\d+(?:\.\d+)?)(?:\s(.*))?$", RegexOptions.IgnoreCase);

        public static int Main(string[] args)
        {
            // The app's background threads (the light meter's) must not keep the phone on once input ends.
            int code = Run();
            Environment.Exit(code);
            return code;
        }

        private static int Run()
        {
            Console.OutputEncoding = Encoding.UTF8;
            Phone phone;
            try
            {
                phone = Phone.Launch();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"The app did not start: {e}");
                return 1;
            }
            Print(phone);
            string line;
            while (!phone.HasQuit && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                if (line.Equals("quit", StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
                Console.WriteLine("> " + line);
                var match = Command.Match(line);
                var verb = match.Groups[1].Value.ToLowerInvariant();
                var number = match.Groups[2].Value;
                if (!match.Success || (verb != "type" && match.Groups[3].Success) || (verb != "wait" && number.Contains('.')))
                {
                    Console.WriteLine(Usage);
                    continue;
                }
                try
                {
                    switch (verb)
                    {
                        case "tap":
                            phone.Tap(int.Parse(number));
                            break;
                        case "type":
                            phone.Type(int.Parse(number), match.Groups[3].Value);
                            break;
                        case "swipe":
                            phone.Swipe(int.Parse(number));
                            break;
                        default:
                            phone.Wait(double.Parse(number, CultureInfo.InvariantCulture));
                            break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("!! " + e.Message);
                }
                Print(phone);
            }
            return 0;
        }

        private static void Print(Phone phone)
        {
            Console.WriteLine("==== screen ====");
            try
            {
                Console.Write(phone.Screen);
            }
            catch (Exception e)
            {
                Console.WriteLine("!! the screen cannot be shown: " + e.Message);
            }
        }
    }
}
