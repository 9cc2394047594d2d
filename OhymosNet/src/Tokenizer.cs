using System;

namespace OhymosNet
{
	/// <summary>
	/// Splits a line into words separated by white space.
	/// </summary>
	public class Tokenizer
	{
		private string[] _tokens;
		private int _pos = 0;

		public Tokenizer(string aStr)
		{
			_tokens = aStr.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		}

		public bool HasMoreTokens()
		{
			return _pos < _tokens.Length;
		}

		public string NextToken()
		{
			if (!HasMoreTokens()) throw new InvalidOperationException("no more tokens");
			return _tokens[_pos++];
		}
	}
}
