/*
 * Tracks a regenerating counter: curr rises by one every recovery_speed seconds up to max,
 * starting from first_recovery_time. UpdateNextRecoverTime catches the counter up to the current
 * time and returns the wait until the next step. AddRecoverPushNotification schedules a local push
 * for the time the counter would be full.
 */
using System;

public class MandateVO
{
		public MandateVO (int a_curr = 0, int a_max = 0, int a_recovery_speed = 0, long a_first_recovery_time = 0)
		{
				this.curr = a_curr;
				this.max = a_max;
				this.recovery_speed = a_recovery_speed;
				this.first_recovery_time = a_first_recovery_time;
				
				if (this.first_recovery_time != 0) {
						this.m_NowRecoveryDateTime = TimeUtil.GetNowDateTimeForSv ();
						this.m_NextRecoveryDateTime = TimeUtil.UnixTimeToDateTime (this.first_recovery_time).ToLocalTime ();
				}
		}
	
		public int curr { get; private set; }
	
		public int max { get; private set; }
	
		public int recovery_speed { get; private set; }
	
		public long first_recovery_time { get; private set; }
		
		private DateTime m_NowRecoveryDateTime;
		private DateTime m_NextRecoveryDateTime;
	
		/// <summary>
		/// 回復処理を行う
		/// </summary>
		public TimeSpan UpdateNextRecoverTime (Action callbackRecorver)
		{
				// 一時保存時間から加算処理
				while (true) {
						// 現在時間を更新
						this.m_NowRecoveryDateTime = TimeUtil.GetNowDateTimeForSv ();
	
						// Example: next at 10:00, speed 300, now 10:12, curr 3, max 10. The loop
						// steps curr to 6 and next to 10:15, then returns a 3-minute wait.
						if (this.m_NowRecoveryDateTime < this.m_NextRecoveryDateTime) {
								return this.m_NextRecoveryDateTime - this.m_NowRecoveryDateTime;
						}
		
						this.curr++;
						this.m_NextRecoveryDateTime = this.m_NextRecoveryDateTime.AddSeconds ((double)this.recovery_speed);
		
						if (callbackRecorver != null) {
								callbackRecorver ();
						}
							
						if (this.curr >= this.max) {
								this.curr = this.max;
								break;
						}
				}
				return this.m_NextRecoveryDateTime - this.m_NowRecoveryDateTime;
		}
		
		public void AddRecoverPushNotification (string id)
		{
				if (this.first_recovery_time == 0) {
						LocalPushManager.Remove (id);
						return;
				}
				
				// The step due at first_recovery_time brings curr to curr+1, and each remaining
				// step adds recovery_speed times 1000, so first_recovery_time is read as
				// milliseconds. Example: curr 7, max 10, speed 300 gives first_recovery_time +
				// 600000.
				long notiTime = this.first_recovery_time + (this.max - (this.curr + 1)) * this.recovery_speed * 1000;
				string message = internal_text_mast_Proxy.Get_string ("LOCAL_PUSH_ACTION_RECOVER_MESSAGE");
				LocalPushManager.Add (id, message, notiTime);
		}
}
