using System.Collections.Generic;

namespace PELVONIX.Model
{
	/* A class to model general data records
	 * 
	 */
	internal interface DataRecords
	{
		// sets acquired data
		int setData(List<string> dataS, List<List<object>> dataI);
		/// <summary>
		/// Overload that takes only the record values, without field names.
		/// </summary>
		int setData(List<List<object>> dataI);
		
		List<string> getFieldsNames();
		
		List<List<int>> getData();
		List<List<string>> getSData();
		
		string getFileStringData();
		
		/// <summary>
		/// Replaces the records from edited text lines; the model marks the data unsaved
		/// afterwards.
		/// </summary>
		void setTextualData(List<string> stringList);
		List<string> getTextualData();				
	}
}
