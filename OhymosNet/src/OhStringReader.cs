/*
 * Offers the same line, character, word and whitespace reads as OhStreamReader, but over a string,
 * with the word, whitespace and pushBack methods virtual. OhDataPackLong calls readWord to split
 * "1 3600 0.5 42" into four words. A missing word comes back as null.
 */
using System;
using System.IO;

namespace OhymosNet
{
	public class OhStringReader : StringReader
	{
		protected internal static String NEWLINE = Environment.NewLine;
		protected internal String _nextLine;
		protected internal int _ipos;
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
		
		/// <summary>
		/// No member here sets this, so it stays false and '#' is ordinary text unless a subclass
		/// or other code in the assembly changes it.
		/// </summary>
		protected internal bool _treatCommentP = false;
		protected internal int _lineno = 0;
	
		public OhStringReader(String str):base(str)
		{
			
		}

		/// <summary>
		/// Loads the next line through base.ReadLine, not the override, and resets the cursor. A
		/// line with an unclosed quote, such as 'a, throws IOException carrying the line number.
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
		/// Moves the cursor back one character within the current line; it cannot go back across a
		/// line break.
		/// </summary>
		public virtual void  pushBack()
		{
			if (_lineno == 0)
				return ;
			if (_ipos > 0)
				--_ipos;
		}
		
		/// <summary>
		/// Gives 10 at each line end, including empty lines, and -1 when the string is used up.
		/// "ab" followed by a line break gives 'a', 'b', 10, -1.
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
		/// Returns what is left of the current line after the cursor, then advances; returns null
		/// once no line remains.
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
		/// Whitespace-only lines are skipped, while an empty line returns "". Quoted words keep
		/// their quote marks, and unquoted words end at a space, tab or quote.
		/// </summary>
		public virtual String readWord()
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
		public virtual int skipWhites()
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
