// Stand-in for Firebase.Auth.Credential and GoogleAuthProvider (Firebase Unity SDK): holds the tokens of a Google sign-in.
namespace Firebase.Auth
{
	public class Credential
	{
		internal readonly string IdToken;
		internal readonly string AccessToken;

		internal Credential(string idToken, string accessToken)
		{
			IdToken = idToken;
			AccessToken = accessToken;
		}
	}

	public static class GoogleAuthProvider
	{
		public static Credential GetCredential(string idToken, string accessToken)
		{
			return new Credential(idToken, accessToken);
		}
	}
}
