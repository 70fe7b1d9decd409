/*
 * Holds the entries of one navigator section as a typed list built on CollectionBase, with
 * wrappers that cast to and from NavigatorSectionEntry. Add and AddRange also point each entry's
 * Entries property back at this collection. MaxIndentLevel scans the entries for the deepest
 * indent.
 */
using System.Collections;

namespace TALBETRA.Controls
{
	public class NavigatorSectionEntryCollection : CollectionBase
	{
		public int Add(NavigatorSectionEntry item)
		{
			item.Entries = this;
			return List.Add(item);
		}

		public void AddRange(NavigatorSectionEntry[] items)
		{
			// A null array adds nothing, and each entry goes through Add so it also gets the
			// back-reference.
			if (items != null)
				foreach (NavigatorSectionEntry entry in items)
					Add(entry);
		}

		public void Insert(int index, NavigatorSectionEntry item)
		{
			List.Insert(index, item);
		}

		public void Remove(NavigatorSectionEntry item)
		{
			List.Remove(item);
		}

		public bool Contains(NavigatorSectionEntry item)
		{
			return List.Contains(item);
		}

		public int IndexOf(NavigatorSectionEntry item)
		{
			return List.IndexOf(item);
		}

		public void CopyTo(NavigatorSectionEntry[] array, int index)
		{
			List.CopyTo(array, index);
		}

		public NavigatorSectionEntry this[int index]
		{
			get
			{
				return (NavigatorSectionEntry) List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		protected virtual void OnChanged(System.EventArgs e)
		{
			if (Changed != null)
				Changed(this, e);
		}

		public event System.EventHandler Changed;

		public int MaxIndentLevel
		{
			get
			{
				// The scan starts at zero, so an empty collection reports 0; for example, indents
				// 0, 2 and 1 give 2.
				int maxIndentLevel = 0;
				foreach (NavigatorSectionEntry entry in List)
					if (entry.IndentLevel > maxIndentLevel)
						maxIndentLevel = entry.IndentLevel;
				return maxIndentLevel;
			}
		}
	}
}
