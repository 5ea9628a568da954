// Stand-in for Google.GoogleSignIn (Google Sign-In Unity plugin): holds the configuration; a sign-in is answered as cancelled (not signed in) on a later frame.
using System.Threading.Tasks;
using Stubs;

namespace Google
{
	public class GoogleSignIn
	{
		static readonly GoogleSignIn s_default = new GoogleSignIn();

		public static GoogleSignIn DefaultInstance { get { return s_default; } }

		public static GoogleSignInConfiguration Configuration { get; set; }

		public Task<GoogleSignInUser> SignIn()
		{
			TaskCompletionSource<GoogleSignInUser> answer = new TaskCompletionSource<GoogleSignInUser>();
			LibraryFrames.LaterComplete(answer.Task, () => answer.SetCanceled());
			return answer.Task;
		}

		public void SignOut()
		{
		}
	}

	public class GoogleSignInConfiguration
	{
		public bool RequestIdToken;
		public bool RequestEmail;
		public string WebClientId;
	}

	public class GoogleSignInUser
	{
		public string IdToken { get; private set; }

		GoogleSignInUser()
		{
		}
	}
}
