using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>
	/// Class: ProvisionLists
	/// Description: ProvisionLists derives from LazyLoadList, and represents a list of ProvisionLists,
	///              While each ProvisionList is a list of provisions, so when we are splitting a 
	///              document into smaller document fragments the list is divided into a list of lists.
	///              Mostly used when we are dealing with A and O documents.
	/// </summary>
	public class ProvisionLists : LazyLoadList<ProvisionList>
	{

	}

}
