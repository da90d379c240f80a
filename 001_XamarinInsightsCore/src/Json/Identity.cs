using Xamarin.InsightsCore.Resources;
using Xamarin.InsightsCore.States;
using Xamarin.InsightsCore.Attributes;
using System.Collections.Generic;

namespace Xamarin.InsightsCore.Json
{
	/// <summary>
	/// This is a small chunk of json that is sent to the server anytime a new identity is associated with an envelope.
	/// </summary>
	internal class Identity : Envelope
	{
		public string Identifier;
		public IDictionary<string, string> Traits; 

		public Identity(string linkedIdentity)
			: base(Numbers.ApiRevision, linkedIdentity)
		{
		}
	}
}
