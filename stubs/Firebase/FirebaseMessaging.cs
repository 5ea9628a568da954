// Stand-in for Firebase.Messaging.FirebaseMessaging (Firebase Unity SDK): holds the topics subscribed; the task ends on a later frame; no message arrives.
using System.Collections.Generic;
using System.Threading.Tasks;
using Stubs;

namespace Firebase.Messaging
{
	public static class FirebaseMessaging
	{
		static readonly HashSet<string> s_topics = new HashSet<string>();

		public static Task SubscribeAsync(string topic)
		{
			TaskCompletionSource<bool> answer = new TaskCompletionSource<bool>();
			LibraryFrames.LaterComplete(answer.Task, () => { s_topics.Add(topic); answer.SetResult(true); });
			return answer.Task;
		}

		public static Task UnsubscribeAsync(string topic)
		{
			TaskCompletionSource<bool> answer = new TaskCompletionSource<bool>();
			LibraryFrames.LaterComplete(answer.Task, () => { s_topics.Remove(topic); answer.SetResult(true); });
			return answer.Task;
		}
	}
}
