/*
 * Passes the first id, or an empty string for a null or empty list, with a fixed token to the
 * inherited Init.
 */
using Android.Content;

using System.Collections.Generic;

namespace AppAtom.Droid.Utils
{
	public class AppCenter : AppBase.Droid.Utils.AppCenterBase
	{
		private static readonly string token = "APP_CENTER_SECRET_PLACEHOLDER";

		public static void Init (Context context, List<string> ids)
		{
			// Ids after the first are ignored.
			if (ids != null && ids.Count > 0) Init (context, ids [0], token);
			else Init (context, string.Empty, token);
		}
	}
}
