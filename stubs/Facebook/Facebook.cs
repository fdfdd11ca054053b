// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity), a sign-in service: login,
// logout and the current access token. There is no Facebook app on this device, so every login is
// answered as cancelled unless a test sets the account the device signs in with (DeviceUserId) or
// the error it gives (DeviceError).
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; internal set; }
		public string TokenString { get; internal set; }
	}

	public interface IGraphResult : IResult
	{
	}

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	class GraphResult : IGraphResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
	}

	class LoginResult : ILoginResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public AccessToken AccessToken { get; set; }
	}

	public static class FB
	{
		/// <summary>The account the device's Facebook app signs in with; null cancels. Only a test sets it.</summary>
		public static string DeviceUserId;
		/// <summary>An error the device's Facebook app answers with instead; only a test sets it.</summary>
		public static string DeviceError;

		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			var result = new LoginResult { Error = DeviceError, Cancelled = DeviceError == null && DeviceUserId == null };
			if (DeviceError == null && DeviceUserId != null)
				result.AccessToken = AccessToken.CurrentAccessToken = new AccessToken { UserId = DeviceUserId, TokenString = System.Guid.NewGuid().ToString("N") };
			callback(result);
		}

		public static void LogOut() => AccessToken.CurrentAccessToken = null;

		/// <summary>A Graph API request: with no Facebook app or network here, every one is answered with an error.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback) =>
			callback(new GraphResult { Error = "No Graph API service on this device: " + query });
	}
}
