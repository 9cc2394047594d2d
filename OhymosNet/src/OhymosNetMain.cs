/*
 * Command-line entry point that either lists classes or runs one simulation. Arguments starting
 * with '-' are read as flags first. If any of -c, -a, -e or -p is set, a class listing from
 * OhAssembly.Default is printed and the process exits. Otherwise, after a Return key press, an
 * OhScfTotalSystem is built from the scf file argument and checked for readiness. Parameter,
 * initial-state and send-port files named from the base argument are then read, the system is run,
 * and terminal-state and send-port-stock files are written. Caught errors have their stack traces
 * written to standard error, leaving the exit code at 1.
 */
namespace OhymosNet {

    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    ///     Title: ohymos_net_main<br />
    ///     Description: ohymos_net_main<br />
    ///     @version 1.0
    /// </summary>
    public class OhymosNetMain {
        /// <summary>
        /// Version text printed in the banner before a normal run.
        /// </summary>
        internal static string _version = "1.0";
        private static string NEWLINE => Environment.NewLine;
        /// <summary>
        /// Runs the main thread in a single-threaded COM apartment.
        /// </summary>
        [STAThread]
        private static void Main(string[] args) {
            // Only the -w flag changes this option object, by setting UseWinP.
            var option = OhOption.Default;
            var onlyInAbstractClassMode = false;
            var onlyInPortMode = false;
            var onlyInElementMode = false;
            var onlyInClassMode = false;
            var argHead = 0;
            // Options are read only while the argument starts with '-'; a lone "--" ends option
            // parsing and is skipped, so the scf file name follows it.
            while (argHead < args.Length && args[argHead][0] == '-') {
                if (args[argHead] == "--") {
                    argHead++;
                    break;
                }
                // Only the second character is examined, so "-cx" acts the same as "-c".
                switch (args[argHead][1]) {
                    case 'c': // Only in class mode
                        onlyInClassMode = true;
                        break;
                    case 'a': // Only in abstract class mode
                        onlyInAbstractClassMode = true;
                        break;
                    case 'e': // Only in element class mode
                        onlyInElementMode = true;
                        break;
                    case 'p': // Only in port class mode
                        onlyInPortMode = true;
                        break;
                    case 'w': // Use winp
                        option.UseWinP = true;
                        break;
                    // An unknown flag prints the usage text and ends the process with exit code 1
                    // before any listing or run.
                    default:
                        Console.Error.WriteLine("Unknown option character " + args[argHead][1]);
                        usage();
                        Environment.Exit(1);
                        break;
                }
                argHead++;
            }
            // Here when class name information is required.
            var assembly = OhAssembly.Default;
            // Listing flags are checked in the order class, abstract, element, port; each ends the
            // process, so when several are given only the first in this order takes effect.
            if (onlyInClassMode) {
                Console.Out.WriteLine("List of all classes contained in OHyMoS.NET");
                Console.Out.WriteLine("");
                assembly.listAllClasses();
                Environment.Exit(0);
            }
            if (onlyInAbstractClassMode) {
                Console.Out.WriteLine("List of abstract classes contained in OHyMoS.NET");
                Console.Out.WriteLine("");
                assembly.listAbstractClasses();
                Environment.Exit(0);
            }
            if (onlyInElementMode) {
                Console.Out.WriteLine("List of element classes contained in OHyMoS.NET");
                Console.Out.WriteLine("");
                assembly.listElements();
                Environment.Exit(0);
            }
            if (onlyInPortMode) {
                Console.Out.WriteLine("List of port classes contained in OHyMoS.NET");
                Console.Out.WriteLine("");
                assembly.listPorts();
                Environment.Exit(0);
            }
            // Here when normal work is required.
            Console.Out.WriteLine("OHyMoS.NET version " + _version);
            // The exit code stays 1 unless the whole run below succeeds.
            Environment.ExitCode = 1;
            // Any exception below leaves the exit code set above at 1, because the success value
            // is assigned only after the last output file is written.
            try {
                //------------------------------------------------------------------
                // 計算開始の確認
                //------------------------------------------------------------------
                Console.Out.WriteLine("いまから計算します。Return キーを押してください。");
                // Input is read through the shared Console.In, as every later prompt is; the line
                // read is discarded and serves only to wait for the Return key.
                Console.In.ReadLine(); // 押下を待つための入力
                Console.Out.WriteLine("Wait. Now, I am working.");
                //------------------------------------------------------------------
                // システムの構築とパラメータファイルの読込
                //------------------------------------------------------------------
                var totalSystem = new OhScfTotalSystem(args[argHead]);
                var parameterFileBase = args[argHead + 1];
                // Options, construction and switching all run before the readiness check, which
                // judges the system they produce.
                totalSystem.setOhymosNetOption();
                totalSystem.construct();
                totalSystem.doSwitch();
                if (!totalSystem.areYouReady()) {
                    Console.Out.Write(NEWLINE);
                    Console.Out.Write("# Failure : areYouReady().");
                    Console.Out.Write(NEWLINE);
                    // Exit is called inside the try block, so the process ends here and none of
                    // the catch clauses run.
                    Environment.Exit(1);
                }
                // Each data file name is the base plus an extension; for the base "arakura" this
                // gives "arakura.pmt", then "arakura.ist" and "arakura.isd".
                var parameterFile = parameterFileBase + ".pmt";
                totalSystem.readParameterFile(parameterFile);
                var initialStateFile = parameterFileBase + ".ist";
                totalSystem.readInitialStateFile(initialStateFile);
                var sendPortFile = parameterFileBase + ".isd";
                totalSystem.readSendPortFile(sendPortFile);
                //------------------------------------------------------------------
                // 計算開始
                //------------------------------------------------------------------
                totalSystem.initialWork();
                totalSystem.work();
                var terminalFile = parameterFileBase + ".tst";
                totalSystem.writeTerminalState(terminalFile);
                var sendPortStockFile = parameterFileBase + ".tsd";
                totalSystem.writeSendPortStock(sendPortStockFile);
                Environment.ExitCode = 0;
            }
            catch (OhCannotGetDataError e) {
                OhError.WriteStackTrace(e, Console.Error);
                Console.WriteLine();
                Console.Out.WriteLine(e.Message);
            }
            catch (OhError e) {
                OhError.WriteStackTrace(e, Console.Error);
                Console.WriteLine();
                // For other OhError cases the message is passed to OhInterface.pause instead of
                // being printed directly.
                OhInterface.pause(e.Message);
            }
            catch (IOException e) {
                OhError.WriteStackTrace(e, Console.Error);
            }
            catch (ArgumentException e) {
                OhError.WriteStackTrace(e, Console.Error);
            }
            catch (InvalidCastException e) {
                OhError.WriteStackTrace(e, Console.Error);
            }
            catch (NullReferenceException e) {
                OhError.WriteStackTrace(e, Console.Error);
            }
            catch (Exception e) {
                OhError.WriteStackTrace(e, Console.Error);
            }
        }
        /// <summary>
        /// The usage text goes to standard output, not to the error stream.
        /// </summary>
        private static void usage() {
            Console.Out.WriteLine("usage: ./OhymosNet [-a -e -p -c] \n      or\n       ./OhymosNet ScfFileName fileBasePart\nsample:\n   ./OhymosNet -e\n   ./OhymosNet foo.scf arakura\n");
        }
    }
}
