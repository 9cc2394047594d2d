/*
 * Console entry point for a simulation run. It asks, in Japanese, for a structure definition file
 * name or a one-letter option, then either lists classes from OhAssembly and exits, or builds an
 * OhScfTotalSystem from that file. In the second case it reads the parameter, initial-state and
 * send-port files named from a base name, runs the system and writes terminal-state and send-port
 * stock files. Exceptions raised during the run are caught, and their stack traces are written to
 * standard error.
 */
using System;

namespace OhymosNet
{

	public class OhymosNetMain2
	{

		/// <summary>
		/// Printed just before the run starts.
		/// </summary>
		internal static String _version = "1.0";

		/// <summary>
		/// <STRONG>main()</STRONG> <P>
		/// Main class of OHyMoS.NET <P>
		/// </summary>
		[STAThread]
		static void Main(String[] args)
		{
			Console.Write("OHyMoS.NETの計算準備を開始します" + NEWLINE);
			Console.Write(NEWLINE);

			Console.Write("構造定義ファイルの名前を入力してください" + NEWLINE);
			Console.Write("OHyMoS.NETに含まれるクラスを表示させたい場合は" + NEWLINE);
			Console.Write("・要素モデル\t-e" + NEWLINE);
			Console.Write("・端子モデル\t-p" + NEWLINE);
			Console.Write("・抽象クラス\t-a" + NEWLINE);
			Console.Write("・全クラス\t-c" + NEWLINE);
			Console.Write("を入力してください" + NEWLINE);
			Console.Write(">");
			String str = Console.ReadLine();
			Console.Write(NEWLINE);

			OhOption option = OhOption.Default;
			bool listAbstFlag = false, listPortFlag = false;
			bool listElemFlag = false, listAllFlag = false;
			int numOpt = 0;

			// Only the second character of a dash answer is checked, so "-ex" acts as -e. A lone
			// "-" gives a space, which prints usage and exits with code 1. An empty or null answer
			// skips this block and is used as the file name.
			if (!String.IsNullOrEmpty(str) && str[0].Equals('-')) {
				char optionLetter = str.Length > 1 ? str[1] : ' ';
				switch (optionLetter) {
					case 'c' :
						listAllFlag = true;
						break;
					case 'a' :
						listAbstFlag = true;
						break;
					case 'e' :
						listElemFlag = true;
						break;
					case 'p' :
						listPortFlag = true;
						break;
					case 'w' :
						option.UseWinP = true;
						break;
					default :
						Console.Error.WriteLine("Unknown option character " + optionLetter);
						usage();
						System.Environment.Exit(1);
						break;
				} // switch

				// At most one option is read, so this is either 0 or 1.
				numOpt++;
			} // if

			OhAssembly asm = OhAssembly.Default;
			
			// Only one flag can be set, so at most one of these listings prints.
			if (listAllFlag)  {
				Console.Out.WriteLine("List of all classes contained in OHyMoS.NET");
				Console.Out.WriteLine("");
				asm.listAllClasses();
			}

			if (listAbstFlag)
			{
				Console.Out.WriteLine("List of abstract classes contained in OHyMoS.NET");
				Console.Out.WriteLine("");
				asm.listAbstractClasses();
			}

			if (listElemFlag)
			{
				Console.Out.WriteLine("List of element classes contained in OHyMoS.NET");
				Console.Out.WriteLine("");
				asm.listElements();
			}

			if (listPortFlag)
			{
				Console.Out.WriteLine("List of port classes contained in OHyMoS.NET");
				Console.Out.WriteLine("");
				asm.listPorts();
			}

			// After a listing the program waits for Enter and exits with code 0, so -w is the only
			// option that goes on to the run.
			if (listAllFlag || listAbstFlag || listElemFlag || listPortFlag){
				Console.Write("表示を終了します。Enterキーを押してください" + NEWLINE);
				Console.ReadLine();
				System.Environment.Exit(0);
			}

			// An option answer (-w) is no file name, so the structure definition file is asked for
			// again.
			if (numOpt > 0) {
				Console.Write("構造定義ファイルの名前を入力してください" + NEWLINE);
				Console.Write(">");
				str = Console.ReadLine();
				Console.Write(NEWLINE);
			}

			Console.Write("パラメタファイル、初期状態量ファイルのベース名を入力してください" + NEWLINE);
			Console.Write(">");
			// A base name such as "arakura" gives the inputs arakura.pmt, arakura.ist and
			// arakura.isd and the outputs arakura.tst and arakura.tsd.
			String fileBasePart= Console.ReadLine();
			Console.Write(NEWLINE);

			Console.WriteLine("OHyMoS.NET version " + _version);

			try
			{
				Console.Out.WriteLine("いまから計算します。Return キーを押してください。");
				Console.ReadLine();
				
				Console.Out.WriteLine("Wait. Now, I am working.");

				// The structure definition file name is the first answer read at startup that is not
				// an option.
				OhScfTotalSystem total = new OhScfTotalSystem(str);
				// The system is configured, constructed and switched before the readiness check,
				// and no input file is read until that check passes.
				total.setOhymosNetOption();
				total.construct();
				total.doSwitch();
				if (!total.areYouReady())
				{
					Console.Out.Write(NEWLINE);
					Console.Out.Write("# Failure : areYouReady().");
					Console.Out.Write(NEWLINE);
					System.Environment.Exit(1);
				}

				String parameterFile = fileBasePart + ".pmt";
				total.readParameterFile(parameterFile);

				String initialStateFile = fileBasePart + ".ist";
				total.readInitialStateFile(initialStateFile);

				String sendPortFile = fileBasePart + ".isd";
				total.readSendPortFile(sendPortFile);

				// Both steps run only after all three input files have been read.
				total.initialWork();
				total.work();

				String terminalStateFile = fileBasePart + ".tst";
				total.writeTerminalState(terminalStateFile);

				String sendPortStockFile = fileBasePart + ".tsd";
				total.writeSendPortStock(sendPortStockFile);
			}
			catch (OhCannotGetDataError e)
			{
				// For this error the message goes to standard output with no pause, unlike the
				// general OhError case below.
				OhError.WriteStackTrace(e, Console.Error);
				Console.WriteLine();
				Console.Out.WriteLine(e.Message);
			}
			catch (OhError ge){
				OhError.WriteStackTrace(ge, Console.Error);
				Console.WriteLine();
				OhInterface.pause(ge.Message);
			}
			catch (System.IO.IOException io){
				// These handlers only write the trace, and Main then returns normally.
				OhError.WriteStackTrace(io, Console.Error);
			}
			catch (ArgumentException ae){
				OhError.WriteStackTrace(ae, Console.Error);
			}
			catch (InvalidCastException ce){
				OhError.WriteStackTrace(ce, Console.Error);
			}
			catch (NullReferenceException ne){
				OhError.WriteStackTrace(ne, Console.Error);
			}
			catch (Exception ue){
				OhError.WriteStackTrace(ue, Console.Error);
			}
		} // main


		/// <summary>
		/// Platform line separator used for the prompts.
		/// </summary>
		static String NEWLINE
		{
			get
			{
				return Environment.NewLine;
			}
		}
		static void usage() {
			// Printed only for an unknown option letter, just before exit.
			Console.Out.WriteLine("usage: ./OhymosNet [-a -e -p -c] \n      or\n       ./OhymosNet ScfFileName fileBasePart\nsample:\n   ./OhymosNet -e\n   ./OhymosNet foo.scf arakura\n");
		}
	}
}
