/*
 * Builds the ordered data behind a self-assessment report. ReportResourceList keeps a list of
 * values per key. SectionList forms a tree of sections: Add routes each section or subcategory
 * entry to its place by ID, and Order sorts the whole tree and links siblings through Next, so
 * Order must run after all adds and before anything walks Next. SecurityArrayList gathers one
 * SecurityRankEntry per subcategory, merging scores and answers into it. SecurityRankEntry puts a
 * score into a green, yellow or red band and sorts entries by band and then by weighted shortfall.
 */
using System;

using System.Collections;

namespace ReportPackage
{
	public class ReportResourcesEntry
	{
		public string ID = null;
	}

	public class ReportResourceList : Hashtable
	{
		public ReportResourceList()
			: base()
		{
		}

		/// <summary>
		/// Each key holds an ArrayList and values are appended to it, so adding the same key twice
		/// never throws as Hashtable.Add would. If the stored value is not an ArrayList, the cast
		/// yields null and a new list replaces it.
		/// </summary>
		public override void Add(object key, object value)
		{
			ArrayList list = this[key] as ArrayList;
			if (list == null)
				list = new ArrayList();
			list.Add(value);
			this[key] = list;
		}

		/// <summary>
		/// A missing key gives null, not an empty list.
		/// </summary>
		public ArrayList GetResourceList(object key)
		{
			if (this.ContainsKey(key))
				return this[key] as ArrayList;
			return null;
		}
	}

	public class ScoreDeltas
	{
		public ScoreDeltas()
		{
		}

		private int _exceed = 0;
		public int Exceed { get { return _exceed; } set { _exceed = value; } }

		private int _good = 0;
		public int Good { get { return _good; } set { _good = value; } }

		private int _fair = 0;
		public int Fair { get { return _fair; } set { _fair = value; } }

		private int _bad = 0;
		public int Bad { get { return _bad; } set { _bad = value; } }
	}

	/// <summary>
	/// A node of the section tree whose items are child SectionLists or SubcategoryLists.
	/// </summary>
	public class SectionList : ArrayList, IComparable
	{
		public int SectionID = 0;
		public int ParentID = 0;
		public Object Next = null;

		public SectionList()
			: base()
		{
		}

		public SectionList(int sectID)
		{
			SectionID = sectID;
		}

		public SectionList(int sectID, int parentID)
		{
			this.SectionID = sectID;
			this.ParentID = parentID;
		}

		/// <summary>
		/// Sorts with CompareTo and then orders each child in turn. Each child section's Next gets
		/// whatever item follows it, which may be a SubcategoryList, and the last child's Next is
		/// null.
		/// </summary>
		public void Order()
		{
			this.Sort();
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i] is SectionList)
				{
					SectionList list = (this[i] as SectionList);
					list.Order();
					if (i < this.Count - 1)
						list.Next = this[i + 1];
					else
						list.Next = null;
				}
				else if (this[i] is SubcategoryList)
				{
					SubcategoryList list = this[i] as SubcategoryList;
					list.Order();
				}
			}
		}

		/// <summary>
		/// A section whose ParentID equals this SectionID becomes a direct child; otherwise it goes
		/// under the first matching section found depth-first. For example, on a root with
		/// SectionID 0, section 5 with parent 0 joins the root, and section 7 with parent 5 joins
		/// section 5. An entry goes into the SubcategoryList for its subcategoryID inside its
		/// section, which is created if missing. Returns the index in the list that took the item,
		/// or -1 when no parent is found or the type is unknown, and then the item is dropped.
		/// </summary>
		public override int Add(object value)
		{
			int retVal = -1;
			if (value is SectionList)
			{
				SectionList newSection = value as SectionList;
				if (newSection.ParentID == SectionID)
				{
					retVal = base.Add(newSection);
				}
				else
				{
					SectionList parent = FindSectionList(newSection.ParentID);
					if (parent != null)
					{
						retVal = parent.Add(newSection);
					}
				}
			}
			else if (value is SubcategoryListEntry)
			{
				SubcategoryListEntry newSubcat = value as SubcategoryListEntry;
				SectionList section = FindSectionList(newSubcat.SectionID);
				if (section != null)
				{
					SubcategoryList subcat = section.FindSubcategoryList(newSubcat.SectionID, newSubcat.subcategoryID);
					if (subcat == null)
					{
						subcat = new SubcategoryList();
						subcat.subcategoryID = newSubcat.subcategoryID;
						section.Add(subcat);
					}
					retVal = subcat.Add(newSubcat);
				}
			}
			else if (value is SubcategoryList)
			{
				retVal = base.Add(value);
			}
			return retVal;
		}

		/// <summary>
		/// Searches depth-first and returns the first match, this node included.
		/// </summary>
		public SectionList FindSectionList(int queryID)
		{
			if (SectionID == queryID)
				return this;
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i] is SectionList)
				{
					SectionList sect = this[i] as SectionList;
					SectionList retVal = sect.FindSectionList(queryID);
					if (retVal != null)
					{
						return retVal;
					}
				}
			}
			return null;
		}

		public SubcategoryList FindSubcategoryList(int secID, string subcID)
		{
			SectionList list = FindSectionList(secID);
			if (list == null)
				return null;

			SubcategoryList retVal = null;
			// The loop does not stop at a match, so with duplicate IDs the last one wins.
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] is SubcategoryList)
				{
					SubcategoryList sc = list[i] as SubcategoryList;
					if (sc.subcategoryID == subcID)
						retVal = sc;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Sections sort by ParentID, then SectionID, and before any other object.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is SectionList)
			{
				SectionList sectList = obj as SectionList;
				if (this.ParentID < sectList.ParentID)
					return -1;
				if (this.ParentID > sectList.ParentID)
					return 1;
				if (this.SectionID < sectList.SectionID)
					return -1;
				if (this.SectionID > sectList.SectionID)
					return 1;
				return 0;
			}
			return -1;
		}

		public override void Clear()
		{
			// ArrayList.Clear is virtual, so nested SectionLists clear their own children in turn.
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i] is ArrayList)
				{
					(this[i] as ArrayList).Clear();
				}
			}
			base.Clear();
		}
	}

	/// <summary>
	/// Entries are stored under key.ToString(), so the keys 5 and "5" share one entry.
	/// </summary>
	public class SecurityArrayList : Hashtable
	{
		public SecurityArrayList()
			: base()
		{
		}

		/// <summary>
		/// The first SecurityRankEntry for a key is kept, and each later one overwrites its scores
		/// and thresholds while its answers stay. An answer creates the entry if needed and
		/// replaces any earlier answer for the same questionIdentifier. Other value types are
		/// ignored.
		/// </summary>
		public override void Add(object key, object value)
		{
			if (value is SecurityRankEntry)
			{
				SecurityRankEntry entry = GetSecurityRankEntry(key);
				SecurityRankEntry newEntry = value as SecurityRankEntry;
				if (entry == null)
				{
					entry = newEntry;
					base.Add(key.ToString(), entry);
				}
				entry.GreenThreshold = newEntry.GreenThreshold;
				entry.YellowThreshold = newEntry.YellowThreshold;
				entry.MaturityScore = newEntry.MaturityScore;
				entry.maxMaturity = newEntry.maxMaturity;
				entry.Score = newEntry.Score;
				entry.maxScore = newEntry.maxScore;
			}
			else if (value is ReportAnswerEntry)
			{
				ReportAnswerEntry answer = value as ReportAnswerEntry;
				SecurityRankEntry entry = GetSecurityRankEntry(key);
				if (entry == null)
				{
					entry = new SecurityRankEntry(answer.subcategoryID);
					base.Add(key.ToString(), entry);
				}
				entry.answers[answer.questionIdentifier] = value;
			}
		}

		public SecurityRankEntry GetSecurityRankEntry(object key)
		{
			// A null key throws inside the try, and null is returned.
			try
			{
				return this[key.ToString()] as SecurityRankEntry;
			}
			catch
			{ }
			return null;
		}
	}

	public class SecurityRankEntry : IComparable
	{
		public string subcatID;
		public double Score = 0;
		public double MaturityScore = 0;
		public double GreenThreshold = 0;
		public double YellowThreshold = 0;
		public double maxMaturity = 0;
		public double maxScore = 0;
		public Hashtable answers;

		public SecurityRankEntry()
		{
			answers = new Hashtable();
		}

		public SecurityRankEntry(string key)
		{
			subcatID = key;
			answers = new Hashtable();
		}

		/// <summary>
		/// Sums thresholds and maxima to form a combined baseline; Score and MaturityScore are left
		/// unchanged.
		/// </summary>
		public void AddEntryBaseline(SecurityRankEntry entry)
		{
			this.GreenThreshold += entry.GreenThreshold;
			this.YellowThreshold += entry.YellowThreshold;
			this.maxMaturity += entry.maxMaturity;
			this.maxScore += entry.maxScore;
		}

		/// <summary>
		/// With green 80 and yellow 50, a score of 81 is green, 80 is yellow and 50 is red; exactly
		/// one band is true.
		/// </summary>
		public bool IsGreen()
		{
			return (Score > GreenThreshold);
		}

		public bool IsYellow()
		{
			return (Score > YellowThreshold && Score <= GreenThreshold);
		}

		public bool IsRed()
		{
			return (Score <= YellowThreshold);
		}

		/// <summary>
		/// Returns 1 for green, 2 for yellow and 3 for red, matching the IsGreen, IsYellow and
		/// IsRed bands.
		/// </summary>
		public int ScoreRisk()
		{
			if (Score > GreenThreshold)
			{
				return 1;
			}
			else if (Score > YellowThreshold)
			{
				return 2;
			}
			return 3;
		}

		/// <summary>
		/// Entries sort by band first, green before red. Within a band they sort by (maxScore -
		/// Score) * MaturityScore, ascending: max 10, score 6, maturity 3 gives 12, and max 10,
		/// score 8, maturity 5 gives 10, so the second one comes first.
		/// </summary>
		public int CompareTo(object obj)
		{
			int retVal = -1;
			if (obj is SecurityRankEntry)
			{
				SecurityRankEntry target = obj as SecurityRankEntry;
				if (target.ScoreRisk() == this.ScoreRisk())
				{
					double thisScore = (maxScore - Score) * MaturityScore;
					double targetScore = (target.maxScore - target.Score) * target.MaturityScore;
					retVal = thisScore.CompareTo(targetScore);
				}
				else
				{
					retVal = this.ScoreRisk().CompareTo(target.ScoreRisk());
				}
			}
			return retVal;
		}
	}

	public class SubcategoryList : ArrayList, IComparable
	{
		public SubcategoryList()
			: base()
		{
		}

		public void Order()
		{
			this.Sort();
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i] is SubcategoryListEntry)
				{
					SubcategoryListEntry entry = (this[i] as SubcategoryListEntry);

					if (i < this.Count - 1)
						entry.Next = this[i + 1];
					else
						entry.Next = null;
				}
			}
		}

		private string sID = string.Empty;
		public string subcategoryID
		{
			get { return sID; }
			set
			{
				sID = value;
				// The number is read from the first digit to the end: "AC12" gives 12, while
				// "AC1.2" or an ID with no digits gives 0.
				int start = sID.IndexOfAny("0123456789".ToCharArray());
				try
				{
					string sNumber = sID.Substring(start);
					nID = Convert.ToInt32(sNumber);
				}
				catch
				{ nID = 0; }
			}
		}
		private int nID = 0;


		public int CompareTo(object obj)
		{
			if (obj is SubcategoryList)
				return this.nID.CompareTo((obj as SubcategoryList).nID);
			return 1;
		}
	}

	public class SubcategoryListEntry : IComparable
	{
		private string sID = string.Empty;
		public string subcategoryID
		{
			get { return sID; }
			set
			{
				// An empty ID becomes "-1"; because parsing starts at the first digit, it ranks as
				// 1.
				if (value == string.Empty)
					value = "-1";

				sID = value;
				int start = sID.IndexOfAny("0123456789".ToCharArray());

				try
				{
					string sNumber = sID.Substring(start);

					nID = Convert.ToInt32(sNumber);
				}
				catch
				{
					// A failed parse gives -1 here but 0 in SubcategoryList.
					nID = -1;
				}
			}
		}
		private int nID = 0;
		public Object Next = null;
		public string answerKey = string.Empty;
		public int SectionID = 0;
		public int questionID = 0;

		public SubcategoryListEntry()
		{ }

		/// <summary>
		/// Entries sort by the subcategory number, with ties broken by questionID.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is SubcategoryListEntry)
			{
				int retVal = this.nID.CompareTo((obj as SubcategoryListEntry).nID);
				if (retVal == 0)
				{
					retVal = questionID.CompareTo((obj as SubcategoryListEntry).questionID);
				}
				return retVal;
			}
			return -1;
		}
	}
}
