/*
 * Declares two plain data holders with public fields and no behaviour of their own: a pair of file
 * names set together through one constructor, and one record per answer entry that holds its
 * identifiers, text, resource details and selection and visibility flags. Nothing here checks or
 * copies values, so callers read and write the fields directly.
 */
using System.Windows.Forms;
using System.Resources;

namespace ReportPackage
{
	/// <summary>
	/// Provides a pair of file names mapped to one another.
	/// </summary>
	/// 
	public class FilenamePair
	{
		/// <summary>
		/// Both fields start null and are overwritten by the constructor, so a pair built through
		/// it holds exactly what the caller passed, null included.
		/// </summary>
		public string fragmentPath = null;
		public string transformPath = null;

		/// <summary>
		/// The argument order decides the result: the first path lands in fragmentPath and the
		/// second in transformPath, with no check on either value.
		/// </summary>
		public FilenamePair(string fragment, string transform)
		{
			fragmentPath = fragment;
			transformPath = transform;
		}
	}

	/// <summary>
	/// Provides a data structure which tracks the states being used in the Report logic for 
	/// each answer entry.
	/// </summary>
	/// 
	public class ReportAnswerEntry
	{
		/// <summary>	The identifier of this question	</summary>
		public string questionIdentifier = string.Empty;

		/// <summary>	The identifier of this answer	</summary>
		public string answerIdentifier = string.Empty;

		/// <summary>	The question ID	</summary>
		public int questionID = -1;

		/// <summary>	The answer ID	</summary>
		public int answerID = -1;

		/// <summary>	The document label ID	</summary>
		public int labelID = -1;

		/// <summary>	The subcategory ID	</summary>
		public string subcategoryID = "";

		/// <summary>	The Section ID	</summary>
		public string sectionID = "";

		/// <summary>	The Area ID	</summary>
		public string areaID = "";
	   
		/// <summary>	The finding text	</summary>
		public string findingText = "";

		/// <summary>	The recommendations text	</summary>
		public string recommendationsText = "";

		/// <summary>	Resource name	</summary>
		public string resourceName = "";

		/// <summary>	Resource URL	</summary>
		public string resourceURL = "";

		/// <summary>	Name of the resource description	</summary>
		public string resourceDescription = "";
		
		/// <summary>	Whether the answerEntry is selected	</summary>
		public bool isSelected = false;

		/// <summary>	Whether the answerEntry is visible	</summary>
		public bool isVisible = false;

	   
	}
}
