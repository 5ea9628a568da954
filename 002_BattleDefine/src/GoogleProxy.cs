/*
 * Wraps the Google-login link APIs, which create, search, update and delete a link between a uid
 * and a member id, plus a debug session request. Each call method fills an argument dictionary and
 * sends it through one static BaseProxy per operation, so repeated calls of the same kind reuse
 * the same proxy object and its flag. The optional success and failure actions run inside the
 * delegates before m_callback_task_finish is set. The session call instead stores a new uuid and
 * salt and clears SA.m_GoogleLoginFlag.Flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleProxy {
	
    /// <summary>
    /// These proxies live for the whole run, and every call of an operation reuses the same
    /// instance.
    /// </summary>
    public static BaseProxy m_Create = new BaseProxy();
    public static BaseProxy m_Search = new BaseProxy();
    public static BaseProxy m_Update = new BaseProxy();
    public static BaseProxy m_Delete = new BaseProxy();

	public static BaseProxy m_Google_CreateSession = new BaseProxy();

	#region CREATE
    public static void Create_Call(
		string uid, 
		int memid, 
		string email,
		Action callbackSuccess = null,
		Action callbackFailed = null
	){
        // 引数の作成
		Dictionary<string, object> arg = new Dictionary<string, object>();

		// 引数ここから---
		
		arg.Add("uid", uid);
		arg.Add("memid", memid);
		arg.Add("email", email);
		// Create and Update send this device's Unity identifier; Delete does not.
		arg.Add("deviceid", SystemInfo.deviceUniqueIdentifier);

		// 引数ここまで---

		m_Create.Call(
			"GoogleLoginCreate",
			arg,
			delegate( Dictionary<string, object> response ){

				// The null check is needed because both actions default to null. The action runs
				// before the flag is set, so the flag turns true only after the action returns.
				if( callbackSuccess != null ){ callbackSuccess(); }

				m_Create.m_callback_task_finish = true;

			},
			delegate( Dictionary<string, object> response ){

				if( callbackFailed != null ){ callbackFailed(); }

				m_Create.m_callback_task_finish = true;

			}
		);
	}
	#endregion

	#region SEARCH
    public static void Search_Call(
		string uid,
		Action<int, string> callbackSuccess = null,
		Action callbackFailed = null
	){
        // 引数の作成
		Dictionary<string, object> arg = new Dictionary<string, object>();

		// 引数ここから---
		
		arg.Add("uid", uid);

		// 引数ここまで---

		m_Search.Call(
			"GoogleLoginSearch",
			arg,
			delegate( Dictionary<string, object> response ){
				
				// ここにレスポンスを処理するコード記入---
				
				int memid2 = DictionaryUtil.GetInt(response, "memid");
				// The values read from the response are passed to the success action as (memid,
				// deviceid).
				string deviceid2 = DictionaryUtil.GetString(response, "deviceid");

				// ここまで---

				if( callbackSuccess != null ){ callbackSuccess(memid2, deviceid2); }

				m_Search.m_callback_task_finish = true;

			},
			delegate( Dictionary<string, object> response ){

				if( callbackFailed != null ){ callbackFailed(); }

				m_Search.m_callback_task_finish = true;

			}
		);
	}
	#endregion

	#region UPDATE
    public static void Update_Call(
		string uid, 
		int memid,
		Action callbackSuccess = null,
		Action callbackFailed = null
	){
        // 引数の作成
		Dictionary<string, object> arg = new Dictionary<string, object>();

		// 引数ここから---
		
		arg.Add("uid", uid);
		arg.Add("memid", memid);
		arg.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
		
		// 引数ここまで---

		m_Update.Call(
			"GoogleLoginUpdate",
			arg,
			delegate( Dictionary<string, object> response ){

				if( callbackSuccess != null ){ callbackSuccess(); }

				m_Update.m_callback_task_finish = true;

			},
			delegate( Dictionary<string, object> response ){

				if( callbackFailed != null ){ callbackFailed(); }

				m_Update.m_callback_task_finish = true;

			}
		);
	}
	#endregion

	#region DELETE
    public static void Delete_Call(
		string uid, 
		int memid, 
		string email,
		Action callbackSuccess = null,
		Action callbackFailed = null
	){
        // 引数の作成
		Dictionary<string, object> arg = new Dictionary<string, object>();

		// 引数ここから---
		
		arg.Add("uid", uid);
		arg.Add("memid", memid);
		arg.Add("email", email);
		
		// 引数ここまで---

		m_Delete.Call(
			"GoogleLoginDelete",
			arg,
			delegate( Dictionary<string, object> response ){

				if( callbackSuccess != null ){ callbackSuccess(); }

				m_Delete.m_callback_task_finish = true;

			},
			delegate( Dictionary<string, object> response ){

				if( callbackFailed != null ){ callbackFailed(); }

				m_Delete.m_callback_task_finish = true;

			}
		);
	}
	#endregion


	#region DEBUG_CREATESESSION
    /// <summary>
    /// Requests a session for SA.m_GoogleLoginFlag.ID and, on success, saves the returned uuid and
    /// salt through OutGameUtility.SaveUUIDAndSalt. Completion is signalled by clearing
    /// SA.m_GoogleLoginFlag.Flag on both outcomes, not by the proxy's m_callback_task_finish.
    /// </summary>
    public static void Google_CreateSession_Call(){
        // 引数の作成
		Dictionary<string, object> arg = new Dictionary<string, object>();

		// 引数ここから---

		int user_id = SA.m_GoogleLoginFlag.ID;

		arg.Add("user_id", user_id);
		// 1440 minutes equals 24 hours.
		arg.Add("expire_minites", 1440);
		arg.Add("push_token", string.Empty);

		// 引数ここまで---

		m_Google_CreateSession.Call(
			"Debug_CreateSession",
			arg,
			delegate( Dictionary<string, object> response ){
				
				// ここにレスポンスを処理するコード記入---
				
				Debug.Log( "<color=green>" + "연동api 호출 성공" + "</color>" );

				SVO.uuid = DictionaryUtil.GetString(response, "uuid");
				SVO.salt = DictionaryUtil.GetString(response, "salt");

                // Runs only after both uuid and salt have been assigned to SVO.
                OutGameUtility.SaveUUIDAndSalt ();

				// ここまで---

                SA.m_GoogleLoginFlag.Flag = false;

			},
			delegate( Dictionary<string, object> response ){

				// ここに処理失敗した時の記入---

				Debug.Log( "<color=red>" + "연동api 호출 실패" + "</color>" );
				
				// ここまで---

                SA.m_GoogleLoginFlag.Flag = false;

			}
		);
	}
	#endregion
}
