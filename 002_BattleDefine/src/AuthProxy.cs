/*
 * Authenticates the device and session with the server through four shared BaseProxy instances,
 * whose m_callback_task_finish flags are set on both success and error. CreateUUID_Call and
 * GetActivateDevice register the device, store uuid, session, expiry, user id and salt in SVO, and
 * then call OutGameUtility.SaveUUIDAndSalt. CreateSession_Call reads the uuid and salt kept in
 * PlayerPrefs for the current SVO.server_define_type and sends an MD5 digest of their
 * concatenation. It then saves the salt the server returns under the same environment key.
 * UpdateSakashoToken_Call only sends the current player token.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;


public class AuthProxy
{
	public static BaseProxy m_CreateUUID = new BaseProxy();

	/// <summary>
	/// プロキシ呼び出し
	/// </summary>
	public static void CreateUUID_Call()
	{
		// The push token is sent empty here, while GetActivateDevice sends
		// SVO.pushNortificationToken.
		var parameter = new Dictionary<string, object>();
		parameter.Add("os_version", SystemInfo.operatingSystem);
		parameter.Add("model", SystemInfo.deviceModel);
		parameter.Add("sakasho_player_token", SVO.sakasho_player_token);
		parameter.Add("user_id", SVO.user_id);
		parameter.Add("push_token", string.Empty);
		parameter.Add("device_info", SystemInfo.deviceType);

		m_CreateUUID.Call("CreateUUID", parameter, response =>
			{
				// In dummy mode nothing is stored and only the finish flag is set.
				if (!SVO.IsDummyProxy)
				{
					SVO.uuid = DictionaryUtil.GetString(response, "uuid");
					SVO.session = DictionaryUtil.GetString(response, "session");
					SVO.session_expire = DictionaryUtil.GetLong(response, "session_expire");
					SVO.user_id = DictionaryUtil.GetInt(response, "user_id");
					SVO.salt = DictionaryUtil.GetString(response, "salt");

					OutGameUtility.SaveUUIDAndSalt();
				}

				m_CreateUUID.m_callback_task_finish = true;
			}, 
			response =>
			{
				m_CreateUUID.m_callback_task_finish = true;
			});
	}
	/// <summary>
	/// プロキシ呼び出し
	/// </summary>
	public static void CreateSession_Call()
	{
		var parameter = new Dictionary<string, object>();

		string uuid = string.Empty;
        string salt = string.Empty;
		// Each server environment keeps its own uuid and salt pair in PlayerPrefs, so changing
		// SVO.server_define_type reads a different stored identity. Types not listed fall back to
		// the plain "uuid" and "salt" keys.
		switch((ServerDefineType)SVO.server_define_type)
		{
		case ServerDefineType.Stage2:
			uuid = PlayerPrefs.GetString("uuid2");
			salt = PlayerPrefs.GetString("salt2");
			break;
		case ServerDefineType.Stage3:
			uuid = PlayerPrefs.GetString("uuid3");
			salt = PlayerPrefs.GetString("salt3");
			break;
		case ServerDefineType.Dev3:
			uuid = PlayerPrefs.GetString("uuidDev3");
			salt = PlayerPrefs.GetString("saltDev3");
			break;
		case ServerDefineType.Dev4:
			uuid = PlayerPrefs.GetString("uuidDev4");
			salt = PlayerPrefs.GetString("saltDev4");
			break;
		case ServerDefineType.Stage4:
			uuid = PlayerPrefs.GetString("uuid4");
			salt = PlayerPrefs.GetString("salt4");
			break;
		case ServerDefineType.Stage5:
			uuid = PlayerPrefs.GetString("uuid5");
			salt = PlayerPrefs.GetString("salt5");
			break;
		case ServerDefineType.Stage6:
			uuid = PlayerPrefs.GetString("uuid6");
			salt = PlayerPrefs.GetString("salt6");
			break;
		case ServerDefineType.Stage7:
			uuid = PlayerPrefs.GetString("uuid7");
			salt = PlayerPrefs.GetString("salt7");
			break;
		case ServerDefineType.Stage8:
			uuid = PlayerPrefs.GetString("uuid8");
			salt = PlayerPrefs.GetString("salt8");
			break;
		case ServerDefineType.Stage9:
			uuid = PlayerPrefs.GetString("uuid9");
			salt = PlayerPrefs.GetString("salt9");
			break;
		case ServerDefineType.Stage10:
			uuid = PlayerPrefs.GetString("uuid10");
			salt = PlayerPrefs.GetString("salt10");
			break;
		case ServerDefineType.Asia:
			uuid = PlayerPrefs.GetString("uuidAsia");
			salt = PlayerPrefs.GetString("saltAsia");
			break;
		case ServerDefineType.Korea:
			uuid = PlayerPrefs.GetString("uuidKorea");
			salt = PlayerPrefs.GetString("saltKorea");
			break;
		case ServerDefineType.KoreaQA:
			uuid = PlayerPrefs.GetString("uuidKoreaQA");
			salt = PlayerPrefs.GetString("saltKoreaQA");
			break;
		default:
			uuid = PlayerPrefs.GetString("uuid");
			salt = PlayerPrefs.GetString("salt");
			break;
		}
		parameter.Add("uuid", uuid);
		// cs is the hex MD5 of uuid followed directly by salt, with no separator between them.
		parameter.Add("cs", GetHash(uuid + salt));
		parameter.Add("force_create", false);
		parameter.Add("push_token", string.Empty);
		parameter.Add("os_version", SystemInfo.operatingSystem);
		parameter.Add("sakasho_player_token", SVO.sakasho_player_token);

		m_CreateSession.Call("CreateSession", parameter, response =>
			{
				if (!SVO.IsDummyProxy)
				{
					SVO.session = DictionaryUtil.GetString(response, "session");
					SVO.session_expire = DictionaryUtil.GetLong(response, "session_expire");
					SVO.user_id = DictionaryUtil.GetInt(response, "user_id");
					// The salt returned by the server overwrites the local variable and is saved
					// under the key for the current environment; the stored uuid and SVO.salt are
					// left unchanged on this path.
					salt = DictionaryUtil.GetString(response, "salt");
					// The key names here must mirror the read switch above; a key spelled
					// differently would store the salt where the next CreateSession_Call does not
					// look for it.
					switch((ServerDefineType)SVO.server_define_type)
					{
					case ServerDefineType.Stage2:
						PlayerPrefs.SetString("salt2", salt);
						break;
					case ServerDefineType.Stage3:
						PlayerPrefs.SetString("salt3", salt);
						break;
				    case ServerDefineType.Dev3:
				        PlayerPrefs.SetString("saltDev3", salt);
				        break;
					case ServerDefineType.Dev4:
						PlayerPrefs.SetString("saltDev4", salt);
				        break;
				    case ServerDefineType.Stage4:
						PlayerPrefs.SetString("salt4", salt);
						break;
					case ServerDefineType.Stage5:
						PlayerPrefs.SetString("salt5", salt);
						break;
					case ServerDefineType.Stage6:
						PlayerPrefs.SetString("salt6", salt);
						break;
					case ServerDefineType.Stage7:
						PlayerPrefs.SetString("salt7", salt);
						break;
					case ServerDefineType.Stage8:
						PlayerPrefs.SetString("salt8", salt);
						break;
					case ServerDefineType.Stage9:
						PlayerPrefs.SetString("salt9", salt);
						break;
					case ServerDefineType.Stage10:
						PlayerPrefs.SetString("salt10", salt);
				        break;
				    case ServerDefineType.Asia:
						PlayerPrefs.SetString("saltAsia", salt);
				        break;
					case ServerDefineType.Korea:
						PlayerPrefs.SetString("saltKorea", salt);
				        break;
					case ServerDefineType.KoreaQA:
						PlayerPrefs.SetString("saltKoreaQA", salt);
				        break;
					default:
						PlayerPrefs.SetString("salt", salt);
						break;
					}
					// PlayerPrefs.Save writes the new salt to disk right away instead of waiting
					// for the application to quit.
					PlayerPrefs.Save();
				}

				m_CreateSession.m_callback_task_finish = true;
			}, 
			response =>
			{
				m_CreateSession.m_callback_task_finish = true;
			});
	}
	public static BaseProxy m_CreateSession = new BaseProxy();

	/// <summary>
	/// プロキシ呼び出し
	/// </summary>
	public static void UpdateSakashoToken_Call()
	{
		var parameter = new Dictionary<string, object>();
		parameter.Add("sakasho_player_token", SVO.sakasho_player_token);

		// The response content is ignored, and both outcomes only release the finish flag.
		m_UpdateSakashoToken.Call("UpdateSakashoToken", parameter,
			response =>
			{
				m_UpdateSakashoToken.m_callback_task_finish = true;
			}, 
			response =>
			{
				m_UpdateSakashoToken.m_callback_task_finish = true;
			});
	}
	public static BaseProxy m_UpdateSakashoToken = new BaseProxy();

	/// <summary>
	/// SALTとUUIDを元にHASH値を算出する
	/// </summary>
	static string GetHash(string src)
	{
		// Computes MD5 over the UTF-8 bytes of src and returns 32 lowercase hex digits. For bytes
		// 0xAB, 0x01, BitConverter gives "AB-01", which ToLower and dash removal turn into "ab01".
		string hash_string;
		MD5 md5 = MD5.Create();
		byte[] bs = md5.ComputeHash(Encoding.UTF8.GetBytes(src));
		// Clear releases the hash object's resources once the digest has been taken.
		md5.Clear();

		hash_string = BitConverter.ToString(bs).ToLower().Replace("-", string.Empty);

		return hash_string;
	}

	/// <summary>
	/// プロキシ呼び出し
	/// </summary>
	public static void GetActivateDevice()
	{
		var parameter = new Dictionary<string, object>();
		parameter.Add("sakasho_token", SVO.sakasho_player_token);
		parameter.Add("device_info", UnityEngine.SystemInfo.deviceType);
		parameter.Add("push_token", SVO.pushNortificationToken);
		parameter.Add("model", UnityEngine.SystemInfo.deviceModel);
		parameter.Add("os_version", UnityEngine.SystemInfo.operatingSystem);

		// This success lambda has no dummy-mode branch, so it always reads the response fields,
		// and it calls SaveUUIDAndSalt only after every SVO field is assigned, as CreateUUID_Call
		// does.
		m_ActivateDevice.Call("ActivateDevice", parameter,
		response =>
		{
			SVO.uuid = DictionaryUtil.GetString(response, "uuid");
			SVO.session = DictionaryUtil.GetString(response, "session");
			SVO.session_expire = DictionaryUtil.GetLong(response, "session_expire");
			SVO.user_id = DictionaryUtil.GetInt(response, "user_id");
			SVO.salt = DictionaryUtil.GetString(response, "salt");
			Debug.Log("SVO.uuid:" + SVO.uuid);
			OutGameUtility.SaveUUIDAndSalt();

			m_ActivateDevice.m_callback_task_finish = true;
		},
		response =>
		{
			m_ActivateDevice.m_callback_task_finish = true;
		});

	}
	public static BaseProxy m_ActivateDevice = new BaseProxy();
}
