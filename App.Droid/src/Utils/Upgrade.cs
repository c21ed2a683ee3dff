/*
 * Asks a remote upgrade service whether a newer build exists for this app type and version. The
 * answer is wrapped in an UpgradeMessage whose result code gives the outcome. The check runs on a
 * background task and sends a single GET built from fixed path parts, the app type code and the
 * version, after first checking that a network is connected.
 */
using Newtonsoft.Json;
using System;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.Net;
using Java.IO;
using Java.Net;
using Utils.Pcl;
using Android.OS;
using App.Droid.Utils;
using Base.Droid.Methods;

namespace App.Droid.Utils
{
	/// <summary>
	/// Each instance is tied to one context and one version number, both set in the constructor.
	/// </summary>
	public class Upgrade
	{
		private Context context;
		private ConnectivityManager connect;
		private string domain = "https://upgrade.example:8010";
		private string route = "/upgrade";
		private string service = "/check";
		private string id;
		private int version;

		public string Domain
		{
			get { return domain; }
		}

		public Upgrade(Context context, int version) 
		{
			this.context = context;
			this.version = version;
			// The app type code is stored with a leading slash so it can be joined directly into
			// the request path.
			this.id = "/" + context.GetString (Resource.String.AppTypeCode);
		}

		/// <summary>
		/// The result codes are: 0 for success, -1 when the server returns 404, -2 with no network,
		/// -3 for any other status or any exception, and -4 when the upgrade feature is off. Only a
		/// success fills the other fields from the JSON body.
		/// </summary>
		public Task<UpgradeMessage> CheckNewVersion()
		{
			return Task.Factory.StartNew(() =>
				{
					UpgradeMessage message = new UpgradeMessage ();
					if (!LicenseConst.Feature_Upgrade) {
						message.result = -4;
						return message;
					}
					try
					{
						if (IsNetworkConnected ()) {
							// The path is domain, route, service, then /typecode/version.
							URL url = new URL (domain + route + service + id + "/" + version);
							HttpURLConnection connection = (HttpURLConnection)url.OpenConnection ();
							// Connect and read timeouts are 5000 ms each, so a stalled server
							// fails within seconds and yields -3.
							connection.ConnectTimeout = 5 * 1000;
							connection.ReadTimeout = 5 * 1000;
							if (connection.ResponseCode == HttpStatus.NotFound) {
								message.result = -1;
								return message;
							} else if (connection.ResponseCode != HttpStatus.Ok) {
								message.result = -3;
								return message;
							} else {
								BufferedReader bReader = new BufferedReader (new InputStreamReader (connection.InputStream));
								StringBuilder sb = new StringBuilder ();
								string line = string.Empty;
								while ((line = bReader.ReadLine ()) != null) {
									sb.Append (line);
								}
								if (sb != null) {
									message = JsonConvert.DeserializeObject<UpgradeMessage> (sb.ToString ());
									// The result is set after deserialization, so any result value
									// in the JSON is overwritten with 0.
									message.result = 0;
								}
								return message;
							}
						} else {
							message.result = -2;					
							return message;
						}
					}
					catch (System.Exception e)
					{
						e.ToString ();
						message.result = -3;
						return message;
					}
				});
		}

		/// <summary>
		/// Returns false when the connectivity service is unavailable, when there is no active
		/// network, or when that network is not connected. The manager it fetches is stored in the
		/// connect field on every call.
		/// </summary>
		private bool IsNetworkConnected()
		{
			this.connect = (ConnectivityManager)this.context.GetSystemService (Context.ConnectivityService);
			if (this.connect != null) {
				if (this.connect.ActiveNetworkInfo == null || !this.connect.ActiveNetworkInfo.IsConnected) {
					return false;
				} else {
					return true;
				}
			}
			return false;
		}
	}
}
