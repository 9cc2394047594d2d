/*
 * Reads text from a stream or file one line at a time, keeping the current line in _nextLine and a
 * cursor in _ipos. It offers character, rest-of-line, word and whitespace-skipping reads over that
 * state. Each read loads the first line itself while _lineno is 0. Every line change goes through
 * setNextLine, which can strip '#' comments and rejects lines with unbalanced quotes.
 */
using System;
using System.IO;
using System.Text;

namespace OhymosNet
{
	public class OhStreamReader : StreamReader
	{
		protected internal static String NEWLINE = Environment.NewLine;
		protected internal String _nextLine;
		protected internal int _ipos;
		public bool TreatCommentP
		{
			get
			{
				return this._treatCommentP;
			}
			
			set
			{
				this._treatCommentP = value;
			}
			
		}
		public String NextLine
		{
			get
			{
				return this._nextLine;
			}		
		}
		public int Ipos
		{
			get
			{
				return this._ipos;
			}		
		}
		public int LineNo
		{
			get
			{
				return this._lineno;
			}		
		}
		
		protected internal bool _treatCommentP = false;
		protected internal int _lineno = 0;

		/// <summary>
		/// The encodingID constructor argument indexes this table, so only 0 to 4 are valid; other
		/// values throw IndexOutOfRangeException.
		/// </summary>
		private static Encoding[] encodings = new Encoding[]{Encoding.GetEncoding("shift_jis"),
															 Encoding.GetEncoding("iso-2022-jp"),
															 Encoding.GetEncoding("euc-jp"),
															 Encoding.GetEncoding("utf-8"),
															 Encoding.GetEncoding("unicodefffe")};
	
		public OhStreamReader(Stream aIn):base(aIn, Encoding.Default)
		{
			
		}
		
		public OhStreamReader(Stream aIn, int encodingID):base(aIn, encodings[encodingID])
		{
			
		}
		
		public OhStreamReader(Stream aIn, int encodingID, bool aTreatCommentP):base(aIn, encodings[encodingID])
		{
			_treatCommentP = aTreatCommentP;
		}
		
		public OhStreamReader(Stream aIn, bool aTreatCommentP):base(aIn, Encoding.Default)
		{
			_treatCommentP = aTreatCommentP;
		}
		
		public OhStreamReader(Stream aIn, int encodingID, int aSz):base(aIn, encodings[encodingID], false, aSz)
		{
		}
		
		public OhStreamReader(Stream aIn, int encodingID, int aSz, bool aTreatCommentP):base(aIn, encodings[encodingID], false, aSz)
		{
			_treatCommentP = aTreatCommentP;
		}
		
		public OhStreamReader(String path):base(path, Encoding.Default)
		{
			
		}
		
		public OhStreamReader(String path, int encodingID):base(path, encodings[encodingID])
		{
			
		}
		
		public OhStreamReader(String path, int encodingID, bool aTreatCommentP):base(path, encodings[encodingID])
		{
			_treatCommentP = aTreatCommentP;
		}
		
		public OhStreamReader(String path, bool aTreatCommentP):base(path, Encoding.Default)
		{
			_treatCommentP = aTreatCommentP;
		}
		
		public OhStreamReader(String path, int encodingID, int aSz):base(path, encodings[encodingID], false, aSz)
		{
		}
		
		public OhStreamReader(String path, int encodingID, int aSz, bool aTreatCommentP):base(path, encodings[encodingID], false, aSz)
		{
			_treatCommentP = aTreatCommentP;
		}
		
		
		/// <summary>
		/// Reads raw lines through base.ReadLine, because the overridden ReadLine would call back
		/// into this method. _lineno also counts skipped comment lines: after a first line '# x'
		/// and a second line 'a b' it is 2. A quoted '#' is kept, so a "x#y" # c is cut to a "x#y"
		/// plus a trailing space.
		/// </summary>
		private void  setNextLine()
		{
			try
			{
				_nextLine = base.ReadLine();
				_lineno++;
				_ipos = 0;
				while (_nextLine != null && _nextLine.Length > 0 && _nextLine[0] == '#' && _treatCommentP)
				{
					_nextLine = base.ReadLine();
					_lineno++;
				}
				if (_nextLine != null && _nextLine.Length > 0)
				{						
					bool doubleQuotationF = false;
					char quoteMark = '\"';
					for (int i = _ipos; i < _nextLine.Length; i++)
					{
						char ch = _nextLine[i];
						if (doubleQuotationF)
						{
							if (ch == quoteMark)
							{
								doubleQuotationF = false;
							}
						}
						else
						{
							if (ch == '\"' || ch == '\'')
							{
								doubleQuotationF = true;
								quoteMark = ch;
							}
							else
							{
								if (_treatCommentP && (ch == '#'))
								{
									_nextLine = _nextLine.Substring(0, i);
									break;
								}
							}
						}
					}
					// The scan stops at a stripped '#', so quotes in the comment are not counted.
					// A quote left open, as in a "b, throws IOException with the line number.
					if (doubleQuotationF)
					{
						String errMsg = "Input data error. Unballanced quotation marks: " + NEWLINE + _lineno + ": " + _nextLine;
						throw new IOException(errMsg);
					}
				}
			}
			catch (IOException ioe)
			{
				throw ioe;
			}
		}
		/// <summary>
		/// Steps back one character within the current line only. Before the first read, or at the
		/// start of a line, it does nothing, so a line break returned by Read cannot be pushed
		/// back.
		/// </summary>
		public void  pushBack()
		{
			if (_lineno == 0)
				return;
			
			if (_ipos > 0)
				--_ipos;
		}
		/// <summary>
		/// Returns 10 whenever the cursor passes the end of a line, including an empty line, and -1
		/// once input is exhausted. A line "ab" followed by an empty line gives 'a', 'b', 10, 10,
		/// -1.
		/// </summary>
		public override int Read()
		{
			if (_lineno == 0)
				setNextLine();
			
			if (_nextLine == null)
				return - 1;
			else if (_nextLine.Length == 0)
			{
				setNextLine();
				return 10;
			}
			else if (!(_ipos < _nextLine.Length))
			{
				setNextLine();
				return 10;
			}
			else
			{
				int ret = _nextLine[_ipos];
				++_ipos;
				return ret;
			}
		}
		/// <summary>
		/// Returns the rest of the current line from the cursor and moves to the next line. After
		/// readWord took x from "x y", it returns " y". At the end of input it returns null.
		/// </summary>
		public override String ReadLine()
		{
			if (_lineno == 0)
				setNextLine();
			
			String res = _nextLine;
			String ret = res;
			if (res != null)
			{
				ret = res.Substring(_ipos, res.Length - _ipos);
				setNextLine();
			}
			else
				return null;
			
			return ret;
		}
		/// <summary>
		/// Skips spaces and tabs across line ends, and whitespace-only lines are passed over, but
		/// an empty line stops the search and yields "". A quoted word keeps both quote marks: 'a
		/// b' c gives 'a b'. An unquoted word stops at a space, tab or quote, so ab"cd" gives ab,
		/// then "cd". Returns null at end of input.
		/// </summary>
		public String readWord()
		{
			if (_lineno == 0)
				setNextLine();
			
			if (_nextLine == null)
				return null;
			else
			{
				// Skip Whites (space or tab)
				int i = 0;
				char ch = 'a';
				while (true)
				{
					if ((_nextLine.Length == 0))
					{
						setNextLine();
						return "";
					}
					else if (_ipos == _nextLine.Length)
					{
						setNextLine();
						if (_nextLine == null)
							return null;
					}
					else
					{
						for (i = _ipos; i < _nextLine.Length; i++)
						{
							ch = _nextLine[i];
							if ((ch != ' ') && (ch != '\t'))
							{
								break;
							}
						}
						if (i < _nextLine.Length)
						{
							_ipos = i;
							break;
						}
						setNextLine();
						if (_nextLine == null)
							return null;
					}
				}
				
				// Judge quoted ?
				bool quotedP = false;
				char qch = '\"';
				if (ch == '\"' || ch == '\'')
				{
					quotedP = true;
					qch = ch;
				}

				// Looking for white or quotation
				i = _ipos + 1;
				for (; i < _nextLine.Length; i++)
				{
					ch = _nextLine[i];
					if (quotedP)
					{
						if (ch == qch)
						{
							++i;
							break;
						}
					}
					else
					{
						if (ch == ' ' || ch == '\t' || ch == '\"' || ch == '\'')
						{
							break;
						}
					}
				}

				// Form substring
				String retStr = _nextLine.Substring(_ipos, i - _ipos);
				_ipos = i;				
				return retStr;
			}
		}

		// Skip whitespaces, that is ' ' and '\t'
		public int skipWhites()
		{
			if (_lineno == 0)
				setNextLine();
			
			if (_nextLine == null)
			{
				return - 1;
			}
			else
			{
				// Skip Whites (space or tab)
				int i = 0;
				char ch = 'c';
				while (true)
				{
					if (_nextLine.Length == 0 || _ipos == _nextLine.Length)
					{
						setNextLine();
						if (_nextLine == null)
						{
							return - 1;
						}
					}
					else
					{
						for (i = _ipos; i < _nextLine.Length; i++)
						{
							ch = _nextLine[i];
							if ((ch != ' ') && (ch != '\t'))
							{
								break;
							}
						}
						if (i < _nextLine.Length)
						{
							_ipos = i;
							break;
						}
						else
						{
							setNextLine();
							if (_nextLine == null)
							{
								return - 1;
							}
						}
					}
				}
				return ch;
			}
		}
	}
}
