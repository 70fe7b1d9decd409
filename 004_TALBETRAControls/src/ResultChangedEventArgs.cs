/*
 * Event data that names which result identifiers changed, held as the keys of a Hashtable.
 * ContainsIdentifier tests membership, and the single-identifier constructor builds a table with
 * one entry.
 */
using System;
using System.Collections;

namespace TALBETRA.Controls
{
	public class ResultChangedEventArgs : EventArgs
	{
		private Hashtable identifierTable;

		public ResultChangedEventArgs(string identifier)
		{
			identifierTable = new Hashtable();
			identifierTable[identifier] = identifier;
		}

		public ResultChangedEventArgs(Hashtable identifierTable)
		{
			this.identifierTable = identifierTable;
		}

		public bool ContainsIdentifier(string identifier)
		{
			return identifierTable.Contains(identifier);
		}
	}
}
