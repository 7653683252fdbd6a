/*
 * Subclasses WebClient so that each WebRequest it creates gets this client's Timeout, in
 * milliseconds, before it is returned.
 */
using System;
using System.Net;

namespace Licensing
{
	/// <summary>
	/// Web client whose requests use a configurable timeout.
	/// </summary>
	internal sealed class TimeoutWebClient : System.Net.WebClient
	{
		private int timeout;
		
		public TimeoutWebClient()
		{}

		internal int Timeout 
		{
			get
			{	
				return this.timeout;
			}
			set
			{ 
				this.timeout = value;
			}
		}
		protected override System.Net.WebRequest GetWebRequest(System.Uri uri)
		{
			System.Net.WebRequest request = base.GetWebRequest(uri);
			// If Timeout was never set, the field's default of zero is what gets applied.
			request.Timeout = Timeout;
			return request;
		}
	}
}
