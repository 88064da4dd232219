// Stand-in for Unity (UnityEngine): WWW, a real HTTP GET, and AndroidJavaClass, Unity's bridge to
// an Android plug-in, whose Java side is a device and is not rebuilt.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum ThreadPriority { Low, BelowNormal, Normal, High }

	public class WWW
	{
		/// <summary>
		/// The setting WWW_HOSTS, "host=http://127.0.0.1:port;…", points a host name at another base
		/// address on this machine.
		/// </summary>
		public static Dictionary<string, string> hosts = new Dictionary<string, string>();
		private static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds( 10 ) };
		private Task task;

		public string error;
		public byte[] bytes;
		public ThreadPriority threadPriority;

		static WWW()
		{
			foreach( string pair in ( Environment.GetEnvironmentVariable( "WWW_HOSTS" ) ?? "" ).Split( ';', StringSplitOptions.RemoveEmptyEntries ) ) {
				string[] parts = pair.Split( '=', 2 );
				hosts[parts[0]] = parts[1];
			}
		}

		public WWW( string url )
		{
			Uri uri = new Uri( url );
			if( hosts.TryGetValue( uri.Host, out string baseAddress ) ) {
				url = baseAddress.TrimEnd( '/' ) + uri.PathAndQuery;
			}
			task = Get( url );
		}

		async Task Get( string url )
		{
			try {
				HttpResponseMessage response = await client.GetAsync( url );
				if( response.IsSuccessStatusCode ) {
					bytes = await response.Content.ReadAsByteArrayAsync();
				}
				else {
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch( Exception e ) {
				error = e.Message;
			}
		}

		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString( bytes ); } }

		internal void Wait()
		{
			task.Wait();
		}
	}

	public class AndroidJavaClass : IDisposable
	{
		private string className;

		public AndroidJavaClass( string className )
		{
			this.className = className;
		}

		/// <summary>
		/// Prints the class, the method and the arguments (long ones cut).
		/// </summary>
		public void CallStatic( string methodName, params object[] args )
		{
			List<string> shown = new List<string>();
			foreach( object a in args ) {
				string s = a.ToString();
				shown.Add( s.Length > 40 ? s.Substring( 0, 40 ) + "…(" + s.Length + " chars)" : s );
			}
			Console.WriteLine( "Android " + className + "." + methodName + "(" + string.Join( ", ", shown ) + ")" );
		}

		public void Dispose()
		{
		}
	}
}
