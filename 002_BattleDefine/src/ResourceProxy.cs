/*
 * Requests two resource lists through shared static BaseProxy instances, turns each JSON response
 * into value objects and passes them to an optional callback. Each request sends an empty body.
 * The success and failure handlers both mark that proxy's task as finished, so the flag is raised
 * either way. In dummy-proxy mode a fixed loading-image response is used.
 */
using MiniJSON;
using System;
using System.Collections.Generic;

public class ResourceProxy
{
    /// <summary>
    /// This canned reply replaces the server response when SVO.IsDummyProxy is set, so it must keep
    /// the loading_resource layout that DeserializeLoadingImageList reads.
    /// </summary>
    private const string LoadingImageList_DummyResponse = "{\"loading_resource\":[{\"image_url\":\"www/assets/images/quest/quest_banner_Chapter01.png\",\"fromdt\":1526550054000,\"todt\":1545039564000},{\"image_url\":\"www/assets/images/quest/quest_banner_Chapter02.png\",\"fromdt\":1526550054000,\"todt\":1545039564000},{\"image_url\":\"www/assets/images/event/2017/ev171003/ev171003_Chapter.png\",\"fromdt\":1526550054000,\"todt\":1545039564000},{\"image_url\":\"www/assets/images/event/2017/ev171201/ev171201_Chapter.png\",\"fromdt\":1526550054000,\"todt\":1545039564000}]}";
    
    /// <summary>
    /// These are static, so every caller shares the same proxy and its finish flag.
    /// </summary>
    public static BaseProxy m_LoadingImageList = new BaseProxy();

    public static BaseProxy m_ArchiveContentsList = new BaseProxy();

    public static void LoadingImageList(Action<List<WebAssetImageVO>> callback)
    {
        Dictionary<string, object> body = new Dictionary<string, object>();

        m_LoadingImageList.Call("LoadingImageList", body,
        // 成功時
        (response) =>
        {
            // In dummy mode the received response is discarded here, so server content never
            // reaches the callback.
            if (SVO.IsDummyProxy)
            {
                response = Json.Deserialize(LoadingImageList_DummyResponse) as Dictionary<string, object>;
            }

            // Without a callback nothing is deserialized, but the finish flag below is still set.
            if (callback != null)
            {
                callback(DeserializeLoadingImageList(response));
            }

            ResourceProxy.m_LoadingImageList.m_callback_task_finish = true;
        },

        // 失敗時
        (response) =>
        {
            // Failure invokes no callback, so the finish flag is the only sign a caller gets.
            ResourceProxy.m_LoadingImageList.m_callback_task_finish = true;
        });
    }

    /// <summary> デシリアライズ </summary>
    private static List<WebAssetImageVO> DeserializeLoadingImageList(Dictionary<string, object> response)
    {
        // Each loading_resource entry becomes one WebAssetImageVO in server order.
        List<Dictionary<string, object>> list = DictionaryUtil.GetListDictionary(response, "loading_resource");
        List<WebAssetImageVO> imageVOs = new List<WebAssetImageVO>();
        for (int i = 0; i < list.Count; i++)
        {
            imageVOs.Add(new WebAssetImageVO(list[i]));
        }
        return imageVOs;
    }

    public static void ArchiveContentsList(Action<List<ArchiveContentVO>> callback)
    {
        Dictionary<string, object> body = new Dictionary<string, object>();

        m_ArchiveContentsList.Call("ArchiveContentsList", body,
        // 成功時
        (response) =>
        {
            if (callback != null)
            {
                callback(DeserializeArchiveContentList(response));
            }

            ResourceProxy.m_ArchiveContentsList.m_callback_task_finish = true;
        },

        // 失敗時
        (response) =>
        {
            ResourceProxy.m_ArchiveContentsList.m_callback_task_finish = true;
        });

    }

    /// <summary> デシリアライズ </summary>
    private static List<ArchiveContentVO> DeserializeArchiveContentList(Dictionary<string, object> response)
    {
        // The server key resources_id fills the resource_id field.
        List<Dictionary<string, object>> list = DictionaryUtil.GetListDictionary(response, "picture_book_resource");
        List<ArchiveContentVO> contentVOs = new List<ArchiveContentVO>();
        for (int i = 0; i < list.Count; i++)
        {
            ArchiveContentVO contentVO = new ArchiveContentVO();
            contentVO.resource_id = DictionaryUtil.GetString(list[i], "resources_id");
            contentVO.no = DictionaryUtil.GetInt(list[i], "no");
            contentVO.main_category_type = DictionaryUtil.GetInt(list[i], "main_category_type");
            contentVO.sub_category_type = DictionaryUtil.GetInt(list[i], "sub_category_type");
            contentVO.filename = DictionaryUtil.GetString(list[i], "filename");
            contentVO.main_title_text = DictionaryUtil.GetString(list[i], "main_title_text");
            contentVO.sub_title_text = DictionaryUtil.GetString(list[i], "sub_title_text");
            // The url and validity range are not stored on the content directly; they are packed
            // into cms_param below.
            long from = DictionaryUtil.GetLong(list[i], "fromdt");
            long to = DictionaryUtil.GetLong(list[i], "todt");
            string url = DictionaryUtil.GetString(list[i], "url");
            {
                // Only url, from and to come from the entry, and the other constructor arguments
                // are zero.
                contentVO.cms_param = new WebAssetImageVO(0, url, 0, 0, from, to);
            }
            contentVOs.Add(contentVO);
        }
        return contentVOs;
    }
}
