// Stand-in for Firebase.Auth.Credential and GoogleAuthProvider (Firebase Unity SDK): a Google sign-in's credential, made from its tokens.
namespace Firebase.Auth
{
	public class Credential
	{
		internal Credential(string idToken, string accessToken)
		{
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
