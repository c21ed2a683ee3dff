/*
 * Finds the first list position whose item matches the selection by both Id and Name, returning
 * int.MaxValue when none matches.
 */
using System.Collections.Generic;
using Services.Pcl.Poco;

namespace App.Droid.Methods
{
	public static class AtomCollectionMethods
	{
		public static int GetIndex<T>(IList<T> collection, T selection) where T : NamePoco 
		{
			for (int i = 0; i < collection.Count; i++) {
				if (collection [i].Id == selection.Id && collection [i].Name == selection.Name) {
					return i;
				}
			}
			return int.MaxValue;
		}
	}
}
