// Stand-in for the PlayFab client SDK (sign-in and backend): settings and the error a failed call answers with.
namespace PlayFab
{
	public static class PlayFabSettings { public static string TitleId; }

	public enum PlayFabErrorCode { NotAuthenticated, InvalidParams, AccountNotFound, NameNotAvailable, CloudScriptNotFound }

	public class PlayFabError
	{
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		public string GenerateErrorReport() => Error + ": " + ErrorMessage;
		public override string ToString() => GenerateErrorReport();
	}
}
