// Stand-in for Firebase.Auth.FirebaseUser (Firebase Unity SDK): a signed-in user; the stand-in never signs anyone in, so none is made.
namespace Firebase.Auth
{
	public class FirebaseUser
	{
		public string UserId { get; private set; }
		public string Email { get; private set; }
		public string DisplayName { get; private set; }

		FirebaseUser()
		{
		}
	}
}
