// Stand-in for Unity IAP (billing, answers unpaid): its JSON helper (here over Newtonsoft.Json), used for the stand-in's receipts and the game's analytics log.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing.MiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj) => JsonConvert.SerializeObject(obj);
	}

	public static class MiniJsonExtensions
	{
		public static string toJson(this Dictionary<string, object> obj) => Json.Serialize(obj);
	}
}
