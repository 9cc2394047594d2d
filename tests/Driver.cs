using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace OhymosNet.Tests
{
	/// <summary>
	/// Runs a built console program as a child process and answers its prompts, each answer once
	/// its prompt has appeared.
	/// </summary>
	public static class Driver
	{
		public static readonly string Bin = AppContext.BaseDirectory;

		/// <summary>The element library's own output folder, for OHYMOS_LIB.</summary>
		public static readonly string LibDir = Path.GetFullPath(Path.Combine(Bin, "../../../../PowerLawKinematicWaveJ/bin",
			new DirectoryInfo(Bin).Parent.Name, "net10.0"));

		/// <summary>A new temporary folder holding a copy of the example and of the test data.</summary>
		public static string NewFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "ohymos-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			foreach (string src in new[] { "example", "data" })
				foreach (string f in Directory.GetFiles(Path.Combine(Bin, src)))
					File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
			return dir;
		}

		/// <summary>
		/// Starts program (OhymosNet or OhymosNet2) in dir; dialog holds pairs of prompt text and the
		/// answer to send once that text has appeared, a string or a Func&lt;string&gt; called then.
		/// Returns the exit code and all output.
		/// </summary>
		public static (int Code, string Out) Run(string program, string dir, string args, string lib, params object[] dialog)
		{
			var psi = new ProcessStartInfo(Path.Combine(Bin, program), args)
			{
				WorkingDirectory = dir,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				StandardOutputEncoding = Encoding.UTF8,
				StandardErrorEncoding = Encoding.UTF8,
			};
			psi.Environment["OHYMOS_LIB"] = lib;
			var output = new StringBuilder();
			using var p = Process.Start(psi);
			p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Append(e.Data + "\n"); };
			p.BeginErrorReadLine();
			var reader = new Thread(() =>
			{
				var buf = new char[4096];
				int n;
				while ((n = p.StandardOutput.Read(buf, 0, buf.Length)) > 0)
					lock (output) output.Append(buf, 0, n);
			});
			reader.Start();
			int from = 0;
			for (int i = 0; i < dialog.Length; i += 2)
			{
				var limit = DateTime.Now.AddSeconds(60);
				int at;
				while (true)
				{
					lock (output) at = output.ToString().IndexOf((string)dialog[i], from, StringComparison.Ordinal);
					if (at >= 0 || p.HasExited || DateTime.Now > limit) break;
					Thread.Sleep(20);
				}
				if (at < 0) break;
				from = at + ((string)dialog[i]).Length;
				p.StandardInput.WriteLine(dialog[i + 1] is Func<string> answer ? answer() : dialog[i + 1]);
				p.StandardInput.Flush();
			}
			p.StandardInput.Close();
			if (!p.WaitForExit(60000)) p.Kill();
			p.WaitForExit();
			reader.Join();
			lock (output) return (p.ExitCode, output.ToString());
		}

		/// <summary>The data lines (year tsec frac value) of an output file.</summary>
		public static string[] Data(string dir, string file)
		{
			return Array.FindAll(File.ReadAllLines(Path.Combine(dir, file)), l => l.Length > 0 && l[0] != '#');
		}
	}
}
