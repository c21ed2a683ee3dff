/*
 * Sort direction by time, ascending or descending, for data lists.
 */
namespace App.Droid.Utils
{
	public enum DataOrder
	{
		TimeAscending,
		TimeDescending
	}
}
