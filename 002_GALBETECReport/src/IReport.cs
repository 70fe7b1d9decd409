/*
 * Contract that turns partner, customer and survey results plus translated resources into a report
 * under an output directory.
 */
using TALBETRA.Controls;

namespace GALBETEC.Report
{
	public interface IReport
	{
		string DoReport(Results partnerResults, Results customerResults, Results surveyResults, ReportResources resources, string reportTransformationFilename, string reportDirectory);
		/// <summary>
		/// Also takes a table lookup, survey parameters, a report type and template files.
		/// </summary>
		string DoReportEx(ITableLookup dt, Results partnerResults, Results customerResults, Results surveyResults, Results surveyParameters, ReportResources resources, string reportType, string reportTemplateFilename, string reportTextFilename, string reportDirectory);
	}
}
