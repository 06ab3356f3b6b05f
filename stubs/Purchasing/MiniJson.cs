// Stand-in for Unity IAP (billing, answers unpaid): its JSON helper (here over Newtonsoft.Json), used for the stand-in's receipts.
using Newtonsoft.Json;

namespace UnityEngine.Purchasing.MiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj) => JsonConvert.SerializeObject(obj);
	}
}
