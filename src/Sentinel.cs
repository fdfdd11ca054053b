using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Answers the game server's rewarded-ad challenge: the token sent back with the finish report is
/// the SHA-256 of the challenge text, in lower-case hex. The server checks it before it grants a
/// reward.
/// </summary>
public static class Sentinel
{
	public static string Challenge(string _challenge)
	{
		StringBuilder token = new StringBuilder();
		foreach (byte b in SHA256.HashData(Encoding.UTF8.GetBytes(_challenge)))
		{
			token.Append(b.ToString("x2"));
		}
		return token.ToString();
	}
}
