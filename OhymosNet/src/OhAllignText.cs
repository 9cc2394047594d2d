using System;
using System.Text;

namespace OhymosNet
{
	/// <summary>
	/// Builds a line of text aligned to tab positions.
	/// </summary>
	public class OhAllignText
	{
		private const int TABWIDTH = 8;
		private StringBuilder _line;
		private int[] _tabpos = null;
		private int _ntab;
		private int _column;
		private int _lasttab;

		/**
		 * Allocates a new <code>AllignText</code> object. The variable 'tabpos'
		 * is left unset.
		 */
		public OhAllignText() 
		{
			_line = new StringBuilder();
			_tabpos = null;
			_ntab = 0;
			_lasttab = 0;
			clear();
		}

		/**
		 * Allocates a new <code>AllignText</code> object. The variable 'tabpos'
		 * is initialized using the input. The input is supposed to be increasing
		 * positive numbers.
		 */
		public OhAllignText(int[] tabpos) 
		{
			_tabpos = new int[tabpos.Length];
			Array.Copy(tabpos, 0, _tabpos, 0, tabpos.Length);
			_line = new StringBuilder();
			_ntab = _tabpos.Length;
			// The array must be non-empty. Columns past the last given tab are spaced TABWIDTH
			// apart from this one.
			_lasttab = _tabpos[_tabpos.Length - 1];
			clear();
		}

		/**
		 * Call this method to clear the internal buffer.
		 */
		public virtual void clear() 
		{
			_column = 0;
			if (_line.Length > 0) 
			{
				_line.Remove(0, _line.Length);
			}
			if (_ntab > 0) 
			{
				// Each line is pre-indented to the first tab position.
				for (int i = 0; i < _tabpos[0]; i++)
					_line.Append(" ");
			}
		}

		/**
		 * Returns the string stored in the buffer.
		 */
		public override String ToString()
		{
			return _line.ToString();
		}

		/**
		 * Appends the given text to the buffer at the current position.
		 */
		public void put(String str)
		{
			_line.Append(str);
		}

		/**
		 * Call this method to advance the "cursor" to the next tabulation position.
		 */
		public void nextColumn() 
		{
			int calcedTab = 0;
			_column++;
			if (_column < _ntab) 
			{
				calcedTab = _tabpos[_column];
			} 
			else 
			{
				// Example: tabs {4,10}, column 3 gives 10 + 1*8 = 18.
				calcedTab = _lasttab + (_column - _ntab) * TABWIDTH;
			}
			// At least one space is always added, so text that runs past a tab position still
			// stays separated.
			_line.Append(" ");
			int i = _line.Length;
			while (i < calcedTab) 
			{
				_line.Append(" ");
				++i;
			}
		}
	}
}
