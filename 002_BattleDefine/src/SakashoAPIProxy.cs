using System;
using System.Collections.Generic;
using System.Linq;
#if UNITY_PURCHASING
#endif

public class SakashoAPIProxy
{
	private static SakashoAPICallContext m_CallingAPI = null;
	private static Action m_FuncAPI = null;
	private static Action m_RetryAPI = null;
	private static Action<Dictionary<string, object>> m_callback = null;
	private static Action<SakashoError> m_errorCallback = null;
	private static bool m_isAllowRetry = false;
	
	public static Dictionary<string, object> m_response = null;

    static SakashoSystemCallback.OnSuccess OnGetSakashoAssetURLSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnGetSakashoAssetURLError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnCreatePlayerSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnCreatePlayerError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnGetLinkagePlayerTokenSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnGetLinkagePlayerTokenError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnGetInAppGetProductsSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnGetInAppGetProductsError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnInAppPurchaseSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnInAppPurchaseError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnGetInAppPurchasingStatusSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnGetInAppPurchasingStatusError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnInAppRecoverSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnInAppRecoverError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnInAppGetPaymentsSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnInAppGetPaymentsError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnSetBirthdaySuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnSetBirthdayError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnGetPlayerStatusSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnGetPlayerStatusError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnGetCommonTemplateURLSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnGetCommonTemplateURLError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnGetOriginalTemplateURLSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnGetOriginalTemplateURLError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnGetNewsURLSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnGetNewsURLError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnGetInformationURLSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnGetInformationURLError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnGetOpinionURLSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnGetOpinionURLError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnGetAcceptPushNotificationsSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnGetAcceptPushNotificationsError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnGetBlockPushNotificationsSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnGetBlockPushNotificationsError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess CreatePlayerFromPassphraseWithPlayerIdSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError CreatePlayerFromPassphraseWithPlayerIdError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnValidateNgWordsSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnValidateNgWordsError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnLoadPlayerDataSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnLoadPlayerDataError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnSavePlayerDataSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnSavePlayerDataError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnGetInquiryResponsesNumberSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnGetInquiryResponsesNumberErrorrror = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnLoadPlayerDataCallSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnLoadPlayerDataCallError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnLinkWithTwitterSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnLinkWithTwitterError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnUnLinkWithTwitterSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnUnLinkWithTwitterError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnCreatePlayerFromTwitterSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnCreatePlayerFromTwitterError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnGetTwitterLinkageStatusSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnGetTwitterLinkageStatusError = (SakashoError error) => OnErrorCallback(error);
    static SakashoSystemCallback.OnSuccess OnGetPassphraseSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnGetPassphraseError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnLinkWithLineSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnLinkWithLineError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnUnLinkWithLineSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnUnLinkWithLineError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnCreatePlayerFromLineSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnCreatePlayerFromLineError = (SakashoError error) => OnErrorCallback(error);

    static SakashoSystemCallback.OnSuccess OnGetLineLinkageStatusSuccess = (string data) => OnSuccessCallback(data);
    static SakashoSystemCallback.OnError OnGetLineLinkageStatusError = (SakashoError error) => OnErrorCallback(error);



    public static void GetSakashoAssetURL(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
		m_FuncAPI = () => {
			if(m_calling)
				return;
			
			InitParams(callback, errorCallback);

			m_CallingAPI = SakashoAsset.GetBaseUrl(OnGetSakashoAssetURLSuccess, OnGetSakashoAssetURLError);
		};
		
		m_FuncAPI();
	}

	static bool m_calling = false;

	public static void CreatePlayer_Call(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback, List<int> allowResponseCodeList = null, bool isAllowRetry = true){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback, allowResponseCodeList, isAllowRetry);

            m_CallingAPI = SakashoUserToken.CreatePlayer(OnCreatePlayerSuccess, OnCreatePlayerError);

        };

        m_FuncAPI();
	}

	public static void GetLinkagePlayerToken_Call(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoGameServerLinkage.GetLinkagePlayerToken(OnGetLinkagePlayerTokenSuccess, OnGetLinkagePlayerTokenError);
        };

        m_FuncAPI();
	}

	public static void GetInAppGetProducts(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            SakashoProductCriteria criteria = new SakashoProductCriteria(2);
            m_CallingAPI = SakashoPayment.GetProducts(criteria, 1, 30, OnGetInAppGetProductsSuccess, OnGetInAppGetProductsError);

        };

        m_FuncAPI();
	}

	public static void InAppPurchase(int iapItemId, Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoPayment.Purchase(iapItemId, 1, 2, OnInAppPurchaseSuccess, OnInAppPurchaseError);
        };

        m_FuncAPI();
	}
	
	public static void GetInAppPurchasingStatus(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoPayment.GetPurchasingStatus(OnGetInAppPurchasingStatusSuccess, OnGetInAppPurchasingStatusError);
        };

        m_FuncAPI();
	}

	public static void InAppRecover(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoPayment.Recover(OnInAppRecoverSuccess, OnInAppRecoverError);
        };

        m_FuncAPI();
	}
	
	public static void InAppGetPayments(string cursor, Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoPayment.GetPayments(cursor, OnInAppGetPaymentsSuccess, OnInAppGetPaymentsError);
        };

        m_FuncAPI();
	}
	
	public static void SetBirthday(int year, int month,Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoBirthday.SetBirthday(year, month, OnSetBirthdaySuccess, OnSetBirthdayError);
        };

        m_FuncAPI();
	}

	public static void GetPlayerStatus_Call(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoUserToken.GetPlayerStatus(OnGetPlayerStatusSuccess, OnGetPlayerStatusError);
        };

        m_FuncAPI();
	}

	public static void GetCommonTemplateURL_Call(string key_name, Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoSupportSite.GetCommonTemplateURL(key_name, OnGetCommonTemplateURLSuccess, OnGetCommonTemplateURLError);
        };

        m_FuncAPI();
	}
	
	public static void GetOriginalTemplateURL_Call(string key_name, Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoSupportSite.GetOriginalTemplateURL(key_name, OnGetOriginalTemplateURLSuccess, OnGetOriginalTemplateURLError);
        };

        m_FuncAPI();
	}
	
	public static void GetNewsURL_Call(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoSupportSite.GetInformationTopURL(OnGetNewsURLSuccess, OnGetNewsURLError);
        };

        m_FuncAPI();
	}
	
	public static void GetInformationURL_Call(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoSupportSite.GetInquiryURL(OnGetInformationURLSuccess, OnGetInformationURLError);
        };

        m_FuncAPI();
	}
	
	public static void GetOpinionURL_Call(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoSupportSite.GetOpinionURL(OnGetOpinionURLSuccess, OnGetOpinionURLError);
        };

        m_FuncAPI();
	}
    public static readonly string CHANNEL_ID = "jp.co.selnevo.kendamaRemotePushOreo";
    public static readonly string CHANNEL_NAME = "RemotePushNotification";
    public static void IOSPushNotification_Set()
    {
    }
    public static void GetAcceptPushNotifications_Call(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback) {
        SakashoPushNotification.CreateNotificationChannel(CHANNEL_ID, CHANNEL_NAME, Importance.IMPORTANCE_HIGH);
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            SakashoPushNotification.AcceptPushNotifications(OnGetAcceptPushNotificationsSuccess, OnGetAcceptPushNotificationsError);
        };

        m_FuncAPI();
	}
	
	public static void GetBlockPushNotifications(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback) {
        SakashoPushNotification.CreateNotificationChannel(CHANNEL_ID, CHANNEL_NAME, Importance.IMPORTANCE_NONE);
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            SakashoPushNotification.BlockPushNotifications(OnGetBlockPushNotificationsSuccess, OnGetBlockPushNotificationsError);


        };

        m_FuncAPI();
	}

	public static void CreatePlayerFromPassphraseWithPlayerId (int originalPlayerId, string passphrase, Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoUserToken.CreatePlayerFromPassphraseWithPlayerId(originalPlayerId, passphrase, CreatePlayerFromPassphraseWithPlayerIdSuccess, CreatePlayerFromPassphraseWithPlayerIdError);

        };

        m_FuncAPI();
	}

	//NGワードの判定
	public static void ValidateNgWords(Dictionary<string, string> checkList, Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoNgWords.Validate(checkList, OnValidateNgWordsSuccess, OnValidateNgWordsError);
		};
		
		m_FuncAPI();
	}
	
	public static void LoadPlayerData(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoPlayerData.LoadPlayerData(new string[] { "base" }, true, OnLoadPlayerDataSuccess, OnLoadPlayerDataError);
        };

        m_FuncAPI();
	}

	public static void SavePlayerData(string token, Dictionary<string,string> dataDict, Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            Dictionary<string, Dictionary<string, string>> baseData = new Dictionary<string, Dictionary<string, string>>();
            baseData.Add("base", dataDict);

            m_CallingAPI = SakashoPlayerData.SavePlayerData(new string[] { "base" }, JSONUtil.Stringify(baseData), true, (long[])null, token, OnSavePlayerDataSuccess, OnSavePlayerDataError);
        };

        m_FuncAPI();
	}
	
	public static void GetInquiryResponsesNumber(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoInquiry.GetInquiryResponsesNumber("UNSEEN NOT DELETED",
            OnGetInquiryResponsesNumberSuccess, OnGetInquiryResponsesNumberErrorrror);
        };

        m_FuncAPI();
	}
	
	public static void GetPlayerData(int[] _userIDS, Action<Dictionary<string, object>> _callback, Action<SakashoError> _errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;
            InitParams(_callback, _errorCallback);

            m_CallingAPI = SakashoPlayerData.GetPlayerData(_userIDS, new string[] { "base" }, 
            OnLoadPlayerDataCallSuccess, OnLoadPlayerDataCallError);

        };

        m_FuncAPI();
	}
	
	//ツイッター連携ｽﾃｰﾀｽﾘｸｴｽﾄ
	public static void GetTwitterLinkageStatus(Action<Dictionary<string, object>> _callback, Action<SakashoError> _errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;
            InitParams(_callback, _errorCallback);

            m_CallingAPI = SakashoTwitter.GetTwitterLinkageStatus(OnGetTwitterLinkageStatusSuccess, OnGetTwitterLinkageStatusError);

        };

        m_FuncAPI();
	}

	//line連携ｽﾃｰﾀｽﾘｸｴｽﾄ
	public static void GetLineLinkageStatus(Action<Dictionary<string, object>> _callback, Action<SakashoError> _errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;
            InitParams(_callback, _errorCallback);

            m_CallingAPI = SakashoLine.GetLineLinkageStatus(OnGetLineLinkageStatusSuccess, OnGetLineLinkageStatusError);

        };

        m_FuncAPI();
	}
	
	//ツイッター連携
	public static void LinkWithTwitter(Action<Dictionary<string, object>> _callback, Action<SakashoError> _errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;
            InitParams(_callback, _errorCallback);

            m_CallingAPI = SakashoTwitter.LinkWithTwitter(false, OnLinkWithTwitterSuccess, OnLinkWithTwitterError);

        };

        m_FuncAPI();
	}


	public static void LinkWithTwitterAfterOAuth (){
		SakashoTwitter.CallLinkWithTwitterAfterOAuth();
	}



	//ツイッター連携解除
	public static void UnLinkWithTwitter(Action<Dictionary<string, object>> _callback, Action<SakashoError> _errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;
            InitParams(_callback, _errorCallback);

            m_CallingAPI = SakashoTwitter.UnlinkTwitter(OnUnLinkWithTwitterSuccess, OnUnLinkWithTwitterError);

        };

        m_FuncAPI();
	}

	
	public static void CreatePlayerFromTwitter(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback){
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoUserToken.CreatePlayerFromTwitter(OnCreatePlayerFromTwitterSuccess, 
            OnCreatePlayerFromTwitterError);

        };

        m_FuncAPI();
	}

	public static void CallCreatePlayerFromTwitterAfterOAuth(){
		SakashoTwitter.CallCreatePlayerFromTwitterAfterOAuth();
	}

	public static void ClearCallbackWithTwitter(){
		SakashoTwitter.ClearCallback();
    }

    public static void LinkWithLine(Action<Dictionary<string, object>> _callback, Action<SakashoError> _errorCallback)
    {
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(_callback, _errorCallback);

            m_CallingAPI = SakashoLine.LinkWithLine(false, OnLinkWithLineSuccess, OnLinkWithLineError);

        };

        m_FuncAPI();
    }


    public static void LinkWithLineAfterOAuth()
    {
        SakashoLine.CallLinkWithLineAfterOAuth();
    }

    public static void CreatePlayerFromLine(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback)
    {
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoUserToken.CreatePlayerFromLine(OnCreatePlayerFromLineSuccess, OnCreatePlayerFromLineError);

        };

        m_FuncAPI();
    }

    //line連携解除
    public static void UnLinkWithLine(Action<Dictionary<string, object>> _callback, Action<SakashoError> _errorCallback)
    {
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(_callback, _errorCallback);

            m_CallingAPI = SakashoLine.UnlinkLine(OnUnLinkWithLineSuccess, OnUnLinkWithLineError);

        };

        m_FuncAPI();
    }


    public static void GetPassphrase(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback)
    {
        m_FuncAPI = () => {
            if (m_calling)
                return;

            InitParams(callback, errorCallback);

            m_CallingAPI = SakashoPassphrase.GetPassphrase(OnGetPassphraseSuccess, OnGetPassphraseError);
        };

        m_FuncAPI();
    }


    public static void CallCreatePlayerFromLineAfterOAuth()
    {
        SakashoLine.CallCreatePlayerFromLineAfterOAuth();
    }

    public static void ClearCallbackWithLine()
    {
        SakashoLine.ClearCallback();
    }

    private static void InitParams(Action<Dictionary<string, object>> callback, Action<SakashoError> errorCallback, List<int> allowResponseCodeList = null, bool isAllowRetry = true)
	{
		m_calling = true;
		m_RetryAPI = m_FuncAPI;

		m_callback = callback;
		m_errorCallback = errorCallback;
		m_allowResponseCodeList = allowResponseCodeList;
		m_isAllowRetry = isAllowRetry;
	}

	public static bool CheckRetryDialog(string errorCode)
	{	

		if(!m_isAllowRetry)
			return false;

		if(errorCode == "NETWORK_ERROR" || errorCode == "INTERNAL_SERVER_ERROR")
		{	
			SA.m_APILoadingCtrl.CloseRq();

			SA.m_APIErrorDialogCtrl.OpenErrorDialog(errorCode, (APIErrorDialogCtrl.ERROR_TYPE errorType) => {


				if( !SA.m_ChangeViewLoadingCtrl.IsOpen() )
					SA.m_APILoadingCtrl.OpenRq();
                m_FuncAPI = m_RetryAPI;

                m_FuncAPI();
				
			}, string.Empty, true);

			return true;
		}

		return false;
	}

	static BaseDebug m_BaseDebug = new BaseDebug();

	private static void OnSuccessCallback (string data){
		
		m_response = MiniJSON.Json.Deserialize(data) as Dictionary<string, object>;

		m_CallingAPI = null;
		m_calling = false;

		m_callback(m_response);

        m_response = null;

        m_BaseDebug.Log("Sakasho OnSuccess data length : " + (data != null ? data.Length : 0));
    }

    static List<int> m_allowResponseCodeList = null;
    private static void OnErrorCallback (SakashoError error){
		
		m_CallingAPI = null;
		m_calling = false;
        if (m_allowResponseCodeList != null && m_allowResponseCodeList.Contains(error.ResponseCode))
        {

            m_BaseDebug.LogWarning("(allowed)Sakasho ErrorResponse : " + error.ResponseCode);
            m_BaseDebug.LogWarning("(allowed)ErrorCode : " + error.ErrorCode);
            m_BaseDebug.LogWarning("(allowed)Error Detail : " + error.ErrorDetailJSON);
        }
        else
        {
            m_BaseDebug.LogError("Sakasho ErrorResponse : " + error.ResponseCode);
            m_BaseDebug.LogError("ErrorCode : " + error.ErrorCode);
            m_BaseDebug.LogError("Error Detail : " + error.ErrorDetailJSON);
        }

		if(CheckRetryDialog(error.ErrorCode))
			return;

        m_errorCallback(error);

	}



	/// <returns><c>true</c>, if exist transaction was ised, <c>false</c> otherwise.</returns>
	/// <param name="response">Response.</param>
	public static bool IsExistTransaction(Dictionary<string,object> response){
		
		bool isExist = response.GetBool("aborted_transaction_exists");
		if(isExist){
			return true;
		}

		return false;

	}

	/// <returns>The product identifier by response.</returns>
	/// <param name="response">Response.</param>
	public static string GetProductIdByResponse(Dictionary<string,object> response){

		bool isExist = IsExistTransaction(response);
		if(isExist){
			List<Dictionary<string,object>> recoverableProductList = response.GetListDictionary("recoverable_products");
			if(recoverableProductList != null && 0 < recoverableProductList.Count){
				int productId = recoverableProductList[0].GetInt("product_id");
				if(productId != 0){
					m_BaseDebug.Log(string.Format("productId:{0}", productId));
					return productId.ToString();
				}
			}
		}
		return null;
	}

	/// <returns>The product identifier by response recover.</returns>
	/// <param name="response">Response.</param>
	public static string GetProductIdByResponseRecover(Dictionary<string,object> response){
		
		List<Dictionary<string,object>> recoverableProductList = response.GetListDictionary("success");
		if(recoverableProductList != null && 0 < recoverableProductList.Count){
			int productId = recoverableProductList[0].GetInt("product_id");
			if(productId != 0){
				m_BaseDebug.Log(string.Format("productId:{0}", productId));
				return productId.ToString();
            }
        }
		return null;
	}

	/// <returns>The product identifier by payment last.</returns>
	/// <param name="response">Response.</param>
	public static string GetProductIdByPaymentLast(Dictionary<string,object> response){
		
		List<Dictionary<string,object>> paymentsList = response.GetListDictionary("payments");
		if(paymentsList != null && 0 < paymentsList.Count){

			string state = paymentsList[0].GetString("state");
			if(!string.IsNullOrEmpty(state) && state == "SUCCESS"){

				int productId = paymentsList[0].GetInt("product_id");
				if(productId != 0){
					m_BaseDebug.Log(string.Format("productId:{0}", productId));
					return productId.ToString();
				}
			}
		}
		return null;
	}
}
