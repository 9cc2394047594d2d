/*
 * An exception that carries one or two message lines. The base Message joins the two with a
 * newline, and what rebuilds the text with a prefix before each line.
 */
using System;
using System.IO;

namespace OhymosNet
{
	[Serializable]
	public class OhError : Exception
	{
		private string _errorMessage;
		private string _errorMessage1;
		private string _errorMessage2;

		public OhError(string aErrorMessage1) : base(aErrorMessage1)
		{
			_errorMessage1 = aErrorMessage1;
		}

		public OhError(string aErrorMessage1, string aErrorMessage2) : base(aErrorMessage1 +
			Environment.NewLine + aErrorMessage2)
		{
			_errorMessage1 = aErrorMessage1;
			_errorMessage2 = aErrorMessage2;
		}

		public string ErrorMessage
		{
			get
			{
				return Message;
			}
		}

		/// <summary>
		/// For example, prefix "&gt; " with messages "a" and "b" gives "&gt; a", a newline, then
		/// "&gt; b". The result is also kept in _errorMessage.
		/// </summary>
		public string what(string aPrefix)
		{
			try
			{
				// _errorMessage2 stays null only when the one-message constructor was used.
				if (_errorMessage2 == null)
				{
					_errorMessage = aPrefix + _errorMessage1;
				}
				else
				{
					_errorMessage = aPrefix + _errorMessage1 + Environment.NewLine +
							aPrefix + _errorMessage2;
				}
			}
			catch (ArgumentException e)
			{
				Console.WriteLine(e.StackTrace);
			}

			return _errorMessage;
		}

		/// <summary>
		/// Writes only the stack trace text and flushes the writer at once.
		/// </summary>
		public static void WriteStackTrace(Exception throwable, TextWriter stream)
		{
			stream.Write(throwable.StackTrace);
			stream.Flush();
		}
	}
}
