/*
 * Builds one level of a questionnaire tree from an XML node and reports how complete its answers
 * are. The constructor reads every element under the node's "items" child and dispatches it by
 * element name, and questions also by their "input/type" text, to the matching item type. Nested
 * sections are built recursively at one level deeper, so constructing the root section loads the
 * whole tree. After loading, the item list is only read: Complete and CompletedItems walk it
 * recursively, counting questions and sub-sections and ignoring explanations and reports.
 */
using System;
using System.Xml;
using System.Collections;
using TALBETRA.Utility;

namespace TALBETRA.Controls
{
	/// <summary>
	/// Summary description for section.
	/// </summary>
	public class SurveyItemSection : SurveyItem
	{
		// element and attribute identifiers
		private const string SECTION				= "section";
		/// <summary>
		/// Element names are compared case-sensitively against XmlNode.Name in LoadSurveyItem; any
		/// other element name is skipped without an error.
		/// </summary>
		private const string EXPLANATION			= "explanation";
		private const string QUESTION				= "question";
		private const string REPORT					= "report";
		private const string QUESTION_TEXT			= "text";
		/// <summary>
		/// Question type names are compared against the InnerText of a question's "input/type"
		/// node, so surrounding whitespace in the XML keeps a question from matching any of them.
		/// </summary>
		private const string QUESTION_INTEGER		= "integer";
		private const string QUESTION_PERCENT		= "percent";
		private const string QUESTION_DOUBLE		= "double";
		private const string QUESTION_CURRENCY		= "currency";
		private const string QUESTION_DROP_DOWN_LIST= "dropdownlist";
		private const string QUESTION_MULTI_CHECK	= "multicheck";
		private const string QUESTION_MULTI_RADIO	= "multiradio";
		private const string QUESTION_COMPOUND		= "compound";

		/// <summary>
		/// Nesting depth of this section: each child section gets this value plus one, so a root
		/// built with level 0 has grandchildren at level 2.
		/// </summary>
		private int level;
		/// <summary>
		/// Child items in document order, filled only while the constructor runs.
		/// </summary>
		private ArrayList surveyItemArrayList = new ArrayList();

		public SurveyItemSection(Survey survey, XmlNode xmlNode, int level)
			: base(survey, xmlNode)
		{
			this.level = level;

			// Loading has to come after the base constructor has stored the node, because
			// LoadSurveyItems reads it through XmlNode.
			LoadSurveyItems();
		}

		// public methods
		public int Level { get { return level; } }

		/// <summary>
		/// True only when every question and nested section below is complete; a section with no
		/// questions, or only explanations and reports, counts as complete.
		/// </summary>
		public bool Complete
		{
			get
			{
				foreach (SurveyItem surveyItem in surveyItemArrayList)
				{
					if	(surveyItem is SurveyItemSection)
					{
						if	(!((SurveyItemSection) surveyItem).Complete)
							return false;
					}
					else if	(surveyItem is SurveyItemQuestion)
					{
						if	(!((SurveyItemQuestion) surveyItem).Complete)
							return false;
					}
				}
				return true;
			}
		}

		public InternationalString Title { get { return XmlAccessor.GetInternationalString("title"); } }
		public InternationalString Name { get { return XmlAccessor.GetInternationalString("name"); } }
		public bool ShowInNavigator { get { return XmlAccessor.GetBoolean("showinnavigator", true); } }

		public int SurveyItemCount { get { return surveyItemArrayList.Count; } }

		public SurveyItem GetSurveyItem(int index)
		{
			// Valid indexes run from 0 to SurveyItemCount - 1, so on an empty section every index
			// throws.
			if	(index < 0 || index > SurveyItemCount - 1)
				throw new ArgumentOutOfRangeException("index");
			else
				return (SurveyItem) surveyItemArrayList[index];
		}

		/// <summary>
		/// Adds to the caller's counters rather than resetting them, so the caller must start both
		/// at zero; e.g. two questions with one complete plus a sub-section with one complete
		/// question gives nItems 3, nComplete 2.
		/// </summary>
		public void CompletedItems(ref int nItems, ref int nComplete)
		{
			foreach (SurveyItem surveyItem in surveyItemArrayList)
			{
				if	(surveyItem is SurveyItemSection)
				{
					((SurveyItemSection) surveyItem).CompletedItems(ref nItems, ref nComplete);
				}
				else if (surveyItem is SurveyItemQuestion)
				{
					// count questions an multi-value questions
					nItems += 1;
					if	(((SurveyItemQuestion) surveyItem).Complete)
						nComplete += 1;
				}
			}
		}

		// implementation
		private void LoadSurveyItems()
		{
			// iterate over all direct child nodes
			XmlNodeList childNodes = XmlNode.SelectNodes("items/*");
			foreach (XmlNode nextNode in childNodes)
			{
				LoadSurveyItem(nextNode);
			}
		}

		private void LoadSurveyItem(XmlNode xmlNode)
		{
			switch (xmlNode.Name)
			{
				case SECTION:
					LoadSurveyItemSection(xmlNode);
					break;

				case EXPLANATION:
					LoadSurveyItemExplanation(xmlNode);
					break;

				case QUESTION:
					LoadSurveyItemQuestion(xmlNode);
					break;

				case REPORT:
					LoadSurveyItemReport(xmlNode);
					break;
			}
		}

		private void LoadSurveyItemSection(XmlNode xmlNode)
		{
			// Recursion point: the child's constructor loads its own subtree before it is added
			// here.
			surveyItemArrayList.Add(new SurveyItemSection(this.Survey, xmlNode, this.level + 1));
		}

		private void LoadSurveyItemExplanation(XmlNode xmlNode)
		{
			surveyItemArrayList.Add(new SurveyItemExplanation(this.Survey, xmlNode));
		}

		private void LoadSurveyItemQuestion(XmlNode xmlNode)
		{
			// select question type
			XmlNode typeXmlNode = xmlNode.SelectSingleNode("input/type");
			// A question with no "input/type" node is dropped entirely, so it is neither shown nor
			// counted by CompletedItems.
			if	(typeXmlNode == null)
				return;

			// An unrecognised type string falls through with no case, which drops the question in
			// the same way.
			switch (typeXmlNode.InnerText)
			{
				case QUESTION_TEXT:				LoadSurveyItemQuestionText					(xmlNode);	break;
				case QUESTION_INTEGER:			LoadSurveyItemQuestionInteger				(xmlNode);	break;
				case QUESTION_PERCENT:			LoadSurveyItemQuestionPercent				(xmlNode);	break;
				case QUESTION_DOUBLE:			LoadSurveyItemQuestionDouble				(xmlNode);	break;
				case QUESTION_CURRENCY:			LoadSurveyItemQuestionCurrency				(xmlNode);	break;
				case QUESTION_DROP_DOWN_LIST:	LoadSurveyItemQuestionDropDownList			(xmlNode);	break;
				case QUESTION_MULTI_CHECK:		LoadSurveyItemQuestionMultiCheck			(xmlNode);	break;
				case QUESTION_MULTI_RADIO:		LoadSurveyItemQuestionMultiRadio			(xmlNode);	break;
				case QUESTION_COMPOUND:			LoadSurveyItemQuestionCompound				(xmlNode);	break;
			}
		}

		private void LoadSurveyItemReport(XmlNode xmlNode)
		{
			surveyItemArrayList.Add(new SurveyItemReport(this.Survey, xmlNode));
		}

		private void LoadSurveyItemQuestionText(XmlNode xmlNode)
		{
			surveyItemArrayList.Add(new SurveyItemQuestionText(this.Survey, xmlNode));
		}

		private void LoadSurveyItemQuestionInteger(XmlNode xmlNode)
		{
			surveyItemArrayList.Add(new SurveyItemQuestionInteger(this.Survey, xmlNode));
		}

		private void LoadSurveyItemQuestionPercent(XmlNode xmlNode)
		{
			surveyItemArrayList.Add(new SurveyItemQuestionPercent(this.Survey, xmlNode));
		}

		private void LoadSurveyItemQuestionDouble(XmlNode xmlNode)
		{
			surveyItemArrayList.Add(new SurveyItemQuestionDouble(this.Survey, xmlNode));
		}

		private void LoadSurveyItemQuestionCurrency(XmlNode xmlNode)
		{
			surveyItemArrayList.Add(new SurveyItemQuestionCurrency(this.Survey, xmlNode));
		}

		private void LoadSurveyItemQuestionDropDownList(XmlNode xmlNode)
		{
			surveyItemArrayList.Add(new SurveyItemQuestionDropDownList(this.Survey, xmlNode));
		}

		private void LoadSurveyItemQuestionMultiCheck(XmlNode xmlNode)
		{
			surveyItemArrayList.Add(new SurveyItemQuestionMultiCheck(this.Survey, xmlNode));
		}

		private void LoadSurveyItemQuestionMultiRadio(XmlNode xmlNode)
		{
			surveyItemArrayList.Add(new SurveyItemQuestionMultiRadio(this.Survey, xmlNode));
		}

		private void LoadSurveyItemQuestionCompound(XmlNode xmlNode)
		{
			surveyItemArrayList.Add(new SurveyItemQuestionCompound(this.Survey, xmlNode));
		}
	}
}
