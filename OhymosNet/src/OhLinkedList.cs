/*
 * ArrayList whose removeRange(2, 5) drops indices 2, 3 and 4, excluding the end index.
 */
using System;
using System.Collections;


namespace OhymosNet
{
	[Serializable]
	public class OhLinkedList:ArrayList
	{
		public void  removeRange(int aFrom, int aTo)
		{
			this.RemoveRange(aFrom, aTo - aFrom);
		}
	}	
}
