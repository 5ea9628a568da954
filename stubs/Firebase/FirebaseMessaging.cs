// Stand-in for Firebase.Messaging.FirebaseMessaging (Firebase Unity SDK): takes the topics subscribed; the task ends on a later frame; no message arrives.
using System.Threading.Tasks;
using Stubs;

namespace Firebase.Messaging
{
	public static class FirebaseMessaging
	{
		public static Task SubscribeAsync(string topic)
		{
			TaskCompletionSource<bool> answer = new TaskCompletionSource<bool>();
			LibraryFrames.LaterComplete(answer.Task, () => answer.SetResult(true));
			return answer.Task;
		}

		public static Task UnsubscribeAsync(string topic)
		{
			TaskCompletionSource<bool> answer = new TaskCompletionSource<bool>();
			LibraryFrames.LaterComplete(answer.Task, () => answer.SetResult(true));
			return answer.Task;
		}
	}
}
