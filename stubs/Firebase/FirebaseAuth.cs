// Stand-in for Firebase.Auth.FirebaseAuth (Firebase Unity SDK): nobody is signed in; a sign-in is answered as cancelled on a later frame.
using System.Threading.Tasks;
using Stubs;

namespace Firebase.Auth
{
	public class FirebaseAuth
	{
		static readonly FirebaseAuth s_default = new FirebaseAuth();

		public static FirebaseAuth DefaultInstance { get { return s_default; } }

		public FirebaseUser CurrentUser { get; private set; }

		public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
		{
			TaskCompletionSource<FirebaseUser> answer = new TaskCompletionSource<FirebaseUser>();
			LibraryFrames.LaterComplete(answer.Task, () => answer.SetCanceled());
			return answer.Task;
		}

		public void SignOut()
		{
			CurrentUser = null;
		}
	}
}
