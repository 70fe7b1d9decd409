/*
 * Contract for a calculations package: scores the profile and survey results against the survey's
 * lookup tables, writing the computed values back into the results it is given.
 */
using TALBETRA.Controls;

namespace GALBETEC.Calculations
{
	public interface ICalculations
	{
		/// <summary>
		/// Takes the table lookup (the active survey), then the partner, customer (profile) and
		/// survey results, in the order the application manager passes them.
		/// </summary>
		void DoCalculations(ITableLookup dt, Results partnerResults, Results customerResults, Results surveyResults);
	}
}
