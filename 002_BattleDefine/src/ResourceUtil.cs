/*
 * Static helpers that turn an id into two paths and load the asset they name. The first path is a
 * ".bytes" bundle under a category folder, and the second is the asset's path inside that bundle
 * under "Assets/ExternalResources/". Most helpers pass both to
 * SA.m_AssetBundleManager.mfAssetLoadAny and forward whatever comes back to the caller's callback,
 * sometimes wrapping a texture in a centre-pivot Sprite on the way. A few go through Resources
 * instead: DummyDelayLoad polls Resources.LoadAsync in a coroutine, and LoadHonor records those
 * coroutines in m_CommonCanvasLoads so StopLoadAsync can cancel them. Several loaders first
 * consult a cache (MiniCharaManagerCtrl, SA.m_ResidentResourceManager or SA.poolDictionaryCtrl)
 * and answer at once on a hit. Character helpers route an id containing "cos" to costume folders
 * through CharaOrCosFilePath.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アセットの使用箇所ごとに一つの「LoadXXXX」メソッドを用意すること
/// </summary>
public class ResourceUtil
{
    // キャラアセットバンドルのパスの定数
    private const string CHARACTER_ASSET_BUNDLE_PATH  = "character/";
    // キャラアセットバンドルのファイル名の定数
    private const string CHARACTER_FILE_NAME_PATH = "Assets/ExternalResources/character/";

    // キャラ顔アップ画像アセットバンドルのパスの定数
    private const string CHARACTER_FACE_IMAGE_ASSET_BUNDLE_PATH  = "character_image/";
    // キャラ顔アップ画像アセットバンドルのファイル名の定数
    private const string CHARACTER_FACE_IMAGE_FILE_NAME_PATH = "Assets/ExternalResources/character_image/";

    // 衣装アセットバンドルのパスの定数
    private const string COSTUME_ASSET_BUNDLE_PATH  = "costume/";
    // 衣装アセットバンドルのファイル名の定数
    private const string COSTUME_FILE_NAME_PATH = "Assets/ExternalResources/costume/";

    /// <summary>
    /// Shared logger used by the static loaders for warnings and messages. DummyDelayLoad creates
    /// its own BaseDebug instances instead of using this one.
    /// </summary>
    private static BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// Pending Resources loads started on the common canvas by LoadHonor.
    /// </summary>
    private static List<IEnumerator> m_CommonCanvasLoads = new List<IEnumerator>();
    
    /// <summary>
    /// Coroutine that asks Resources for path asynchronously and polls once per frame until the
    /// request is done. It then casts the asset with "as T", so a missing asset and an asset of the
    /// wrong type both become null. An error is logged in that case, but callBack is still invoked
    /// with the null, so callers must accept null. The path is relative to a Resources folder and
    /// has no extension. Nothing runs until a MonoBehaviour starts it: LoadHonor uses the common
    /// canvas, and LoadUIPrefab and LoadPrefab use SA.m_SQManager.
    /// </summary>
    private static IEnumerator DummyDelayLoad<T>(string path, System.Action<T> callBack) where T : class {
        var resReq = Resources.LoadAsync(path);
        while(!resReq.isDone)
        {
            // Yielding hands control back until the next frame. Without this loop the asset would
            // be read before the request has finished.
            yield return 0;
        }

        T tmp = resReq.asset as T;
        if(tmp == null)
        {
            new BaseDebug().LogError("読み込めない："+ path);
        }
        T entry = tmp;
        if(tmp == null)
        {
            new BaseDebug().LogError("型がちがう：" +path+  ":type=" + typeof(T).ToString());
        }
        // callBack is invoked unconditionally at the end, so a null callback throws here rather
        // than being skipped.
        callBack(entry);
    }

    /// <summary>
    /// Stops the pending DummyDelayLoad coroutines on the common canvas only. Loads started on
    /// m_SQManager are not addressed here.
    /// </summary>
    public static void StopLoadAsync()
    {
        // Each entry is the same IEnumerator instance that LoadHonor passed to StartCoroutine,
        // which is what lets StopCoroutine(IEnumerator) find the running coroutine. A routine that
        // has already finished removed itself in its callback, so only unfinished ones remain
        // here.
        foreach(var routine in m_CommonCanvasLoads)
        {
            SA.m_CommonCanvasCtrl.StopCoroutine(routine);
        }
        // Stopped routines never reach their callback and so never remove themselves. Without this
        // Clear they would stay in the list indefinitely.
        m_CommonCanvasLoads.Clear();
    }

    /// <summary>
    /// The VO's chara_id selects the bundle and folder, while MiniCharaFileName selects the prefab.
    /// This lets a different file name, such as a costume's, be loaded from the character's own
    /// bundle.
    /// </summary>
    public static void LoadMiniChara(CharaVO chara_vo, System.Action<GameObject> callbackLoadFinished) {
        LoadMiniCharaByFileName(chara_vo.chara_id, chara_vo.MiniCharaFileName, callbackLoadFinished);
    }
    /// <summary>
    /// The id serves as both bundle key and prefab name. For example, "abc" resolves to
    /// character/abc.bytes and Assets/ExternalResources/character/abc/MiniChar/abc.prefab.
    /// </summary>
    public static void LoadMiniChara(string chara_id, System.Action<GameObject> callbackLoadFinished) {
        LoadMiniCharaByFileName(chara_id, chara_id, callbackLoadFinished);
    }
    /// <summary>
    /// The appended "l" marks a light request. LoadMiniCharaByFileName reads the trailing "l" to
    /// set isFullModel false and strips it again for the cache key.
    /// </summary>
    public static void LoadMiniCharaLight(CharaVO chara_vo, System.Action<GameObject> callbackLoadFinished) {
        LoadMiniCharaByFileName(chara_vo.chara_id, chara_vo.MiniCharaFileName + "l", callbackLoadFinished);
    }
    /// <summary>
    /// Same as LoadMiniCharaLight but with an explicit file name. Pass the name without the light
    /// mark, because "l" is appended here; passing "abcl" would request "abcll".
    /// </summary>
    public static void LoadMiniCharaLightByIdAndFileName(string chara_id, string fileName, System.Action<GameObject> callbackLoadFinished)
    {
        LoadMiniCharaByFileName(chara_id, fileName + "l", callbackLoadFinished);
    }

    /// <summary>
    /// Outside LOCAL_ASSET mode this answers true without checking anything. In LOCAL_ASSET mode it
    /// checks the character bundle file under "Archive", resolved through LocalFileManager. For
    /// example, "Abc" becomes character/abc.bytes. Only the bundle file's presence is tested, not
    /// any asset inside it.
    /// </summary>
    public static bool IsExistCharacterAsset(string chara_id)
    {
        if(SA.m_AssetBundleManager.LoadMode != AssetBundleManager.enLoadMode.LOCAL_ASSET)
        {
            return true;
        }

        // ミニキャラ
        string stFilePath = CHARACTER_ASSET_BUNDLE_PATH + chara_id + ".bytes";
        // The same lowercasing is applied by the Directly loaders before they read from "Archive".
        // A mixed-case id would otherwise name a different file on a case-sensitive file system.
        stFilePath = stFilePath.ToLower();
        string fullPath = LocalFileManager.getFilePath(System.IO.Path.Combine("Archive", stFilePath));
        return System.IO.File.Exists(fullPath);
        
    }

    /// <summary>
    /// Resolves a mini character prefab from the MiniCharaManagerCtrl cache or from the character
    /// bundle. On a bundle load it resets shaders, instantiates a copy, switches a Spine skeleton
    /// to the "normal" skin when the skeleton defines one, caches that instance and hands the same
    /// instance to the callback. If the bundle yields null, the callback receives null and nothing
    /// is cached. Keys: fileName "abc" is full with key "abc", and "abcl" is light with key "abc",
    /// so both modes share a key and are told apart by the flag.
    /// </summary>
    private static void LoadMiniCharaByFileName(string chara_id, string fileName, System.Action<GameObject> callbackLoadFinished) {
        // The test is true only when the last character is not 'l', so any name ending in 'l'
        // counts as a light request. For an empty name both sides are -1, so it counts as light,
        // and Mathf.Max keeps the Substring length at 0, giving an empty key instead of throwing.
        bool isFullModel = fileName.LastIndexOf("l") != fileName.Length - 1 ;
        // The cache is keyed by the file name less the light mark, so a costume's model is kept apart
        // from the character's default one, while a full model still answers a light request of its file.
        string cacheName = isFullModel ? fileName : fileName.Substring(0, Mathf.Max(fileName.Length - 1, 0));

        // キャッシュにあるならそれを返す
        if(MiniCharaManagerCtrl.Instance.HasCached(cacheName, isFullModel))
        {
            // On a hit the callback runs before this method returns. The bundle path may answer
            // later, so callers should not rely on one timing or the other.
            callbackLoadFinished?.Invoke(MiniCharaManagerCtrl.Instance.GetModel(cacheName, isFullModel));
            return;
        }

        // ミニキャラ
        string stFilePath           = CHARACTER_ASSET_BUNDLE_PATH + chara_id + ".bytes";
        // The prefab sits in the MiniChar folder of the character bundle. For id "abc" and file
        // "abcl", the asset is Assets/ExternalResources/character/abc/MiniChar/abcl.prefab inside
        // character/abc.bytes.
        string fileNameFullPath3    = CHARACTER_FILE_NAME_PATH + chara_id + "/MiniChar/" + fileName + ".prefab";
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>(stFilePath, fileNameFullPath3, (GameObject aGameObject) => {
            GameObject gameObject = null;
            if(null != aGameObject) {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(aGameObject);

                // The copy is what gets its skin changed, cached and returned, so later edits
                // touch this scene object and not the asset loaded from the bundle.
                gameObject = GameObject.Instantiate(aGameObject);
                var skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
                // Each link is checked because a prefab may lack SkeletonAnimation or have no
                // state yet. Only skeletons whose data defines a "normal" skin are switched. Reset
                // rebuilds the skeleton so that the new initialSkinName takes effect.
                if(skeletonAnimation != null && skeletonAnimation.state != null && skeletonAnimation.state.Data.skeletonData.FindSkin("normal") != null) {
                    skeletonAnimation.initialSkinName = "normal";
                    skeletonAnimation.Reset();
                }

                // Caching under the stripped key together with the full/light flag lets a later
                // request for the same name and mode skip the bundle entirely.
                MiniCharaManagerCtrl.Instance.Cache(cacheName, gameObject, isFullModel);
            }
            callbackLoadFinished?.Invoke(gameObject);
        });
    }

    // バトルのキャラアニメーションのロード
    public static void LoadCharaCutin(string chara_id, System.Action<GameObject> callbackLoadFinished) {

        // 通常キャラIDを取り出す(ノーマルアニメファイルがある場合は通常キャラIDを取り出してからロードをする)
        chara_id = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(chara_id).minichara_filename_normal;
        // When the master row has no normal mini character file name, the fixed id "c00130" is
        // used instead so that a cut-in still loads.
        if(chara_id == null) {
            // そもそもカットインは一時対応なのでc00130が表示されててもいいのかも
            chara_id = "c00130";
        }

        string stFilePath           = CHARACTER_ASSET_BUNDLE_PATH + chara_id + ".bytes";
        // The resolved id appears in both the folder and the prefab name. For example, "abc" gives
        // Assets/ExternalResources/character/abc/CutIn/abc_CutIn.prefab. The loaded prefab is
        // passed on directly, with no instantiated copy as in the mini character path.
        string fileNameFullPath3    = CHARACTER_FILE_NAME_PATH + chara_id + "/CutIn/" + chara_id + "_CutIn.prefab";
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>(stFilePath, fileNameFullPath3, (GameObject aGameObject) => {
            if(null != aGameObject) {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(aGameObject);
            }
            // A failed load is forwarded as null without a log entry.
            callbackLoadFinished?.Invoke(aGameObject);
        });
    }

    // キャラカットインのキャラ単体画像のロード
    public static void LoadCutinCharaImage(string chara_id, System.Action<Texture2D> callbackLoadFinished) {
        string stFilePath           = CHARACTER_ASSET_BUNDLE_PATH + chara_id + ".bytes";
        // The texture comes from the character's own bundle. The folder segment here is written
        // "Cutin", which differs in case from the "CutIn" used by LoadCharaCutin.
        string fileNameFullPath3    = CHARACTER_FILE_NAME_PATH + chara_id + "/Cutin/" + chara_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath3, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    // 敵アイコンのロード
    public static void LoadEnemyIconImage(string enemy_id, System.Action<Texture2D> callbackLoadFinished) {
        string anime_id;
        var vo = enemy_mast_Proxy.Get_enemy_mast_VO_From_enemy_id(enemy_id);
        // An enemy id missing from the master logs a warning and falls back to the fixed anime id
        // "o00010", so an icon is still requested.
        if(vo == null)
        {
            m_BaseDebug.LogWarningFormat("Not Found : enemy_id {0} at enemy_mast", enemy_id);
            anime_id = "o00010";
        }
        else
        {
            anime_id = vo.anime_id;
        }
        // 敵アイコン
        string filePath             = "battle_Enemy/" + anime_id + ".bytes";
        // Enemy bundles are keyed by anime id rather than enemy id. Enemies that share an anime id
        // therefore share one icon, for example battle_Enemy/x.bytes holding
        // Assets/ExternalResources/battle_Enemy/x/Icon/x.png.
        string fileNameFullPath      = "Assets/ExternalResources/battle_Enemy/" + anime_id + "/Icon/" + anime_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(filePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    // イベントクエストの章画像のロード
    public static void LoadEventQuestChapterImage(string event_id, System.Action<Texture2D> callbackLoadFinished) {
        // The chapter image lives in the event's own quest bundle, next to the background and help
        // images that the following loaders read from the same bundle.
        string stFilePath           = "quest/" + event_id + ".bytes";
        string fileNameFullPath     = "Assets/ExternalResources/quest/" + event_id + "/chapter_image/" + event_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    // イベントクエストの背景画像のロード
    public static void LoadEventQuestBGImage(string event_id, System.Action<Texture2D> callbackLoadFinished, bool isBoss = false) {
        string stFilePath           = "quest/" + event_id + ".bytes";
        string fileNameFullPath;
        // ボスかどうかで取得画像を分ける場合
        if(!isBoss) {
            fileNameFullPath        = "Assets/ExternalResources/quest/" + event_id + "/bg_image/" + event_id + "_BG.png";
        }
        else {
            fileNameFullPath        = "Assets/ExternalResources/quest/" + event_id + "/bg_image/" + event_id + "_BG_BOSS.png";
        }
        
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    // イベントクエストのヘルプ画像のロード
    public static void LoadEventHelpImage(string event_id, string image_name, System.Action<Sprite> callbackLoadFinished) {
        string stFilePath           = "quest/" + event_id + ".bytes";
        string fileNameFullPath     = "Assets/ExternalResources/quest/" + event_id + "/help_image/" + image_name + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            // A Sprite covering the whole texture with a centre pivot is built only when a
            // callback exists. With no callback, the loaded texture is not used.
            if(callbackLoadFinished != null) {
                var sprite = Sprite.Create(aTexture2D, new Rect(0.0f, 0.0f, aTexture2D.width, aTexture2D.height), new Vector2(0.5f, 0.5f));
                callbackLoadFinished(sprite);
            }
        });
    }

    // ミッション一覧用バナーのロード
    public static void LoadMissionBannerImage(string mission_id, System.Action<Texture2D> callbackLoadFinished) {
        // All mission banners share a single bundle, and mission_id only selects the png inside
        // it.
        string stFilePath           = "mission/banner.bytes";
        string fileNameFullPath     = "Assets/ExternalResources/mission/banner/" + mission_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    // ガチャ一覧用バナーのロード
    public static void LoadGachaBannerImage(string banner_id, System.Action<Texture2D> callbackLoadFinished) {
        // As with mission banners, one shared bundle serves every gacha banner, and banner_id
        // picks the file.
        string stFilePath           = "gacha/banner.bytes";
        string fileNameFullPath     = "Assets/ExternalResources/gacha/banner/" + banner_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });  
    }

    // ガチャ一覧用キャラ画像のロード
    public static void LoadGachaCharaImage(string banner_id, System.Action<Texture2D> callbackLoadFinished) {
        // Unlike the banners, each banner_id here has its own bundle, with the image in its
        // "image" folder.
        string stFilePath           = "gacha/" + banner_id + ".bytes";
        string fileNameFullPath     = "Assets/ExternalResources/gacha/" + banner_id + "/image/"+ banner_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    // ガチャ詳細( f_1109 相当)
    public static void LoadGachaStepInfoImage(string gacha_control_id, System.Action<Texture2D> callbackLoadFinished) {
        // Uses the per-id gacha bundle like LoadGachaCharaImage, but reads from the "detail"
        // folder.
        string stFilePath            = "gacha/" + gacha_control_id + ".bytes";
        string fileNameFullPath      = "Assets/ExternalResources/gacha/" + gacha_control_id + "/detail/"+ gacha_control_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    // ガチャスライド内の画像ロード(キャラ、アクセサリ)
    public static void LoadGachaInfoProductImage(string itemType, string id, System.Action<Sprite> callbackLoadFinished)
    {
        // "H" loads the character product image and wraps it in a Sprite whose pivot is the
        // bottom-left corner (Vector2.zero). "A" delegates to LoadAccessoryIconSprite, which uses
        // a centre pivot and pools the sprite. Any other itemType leaves the callback uncalled.
        switch(itemType)
        {
            case "H":
                LoadCharaInfoProductImage(id, tex =>
                {
                    var sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), Vector2.zero);
                    callbackLoadFinished(sprite);
                });
            break;
            case "A":
                LoadAccessoryIconSprite(id, callbackLoadFinished);
            break;
        }
    }

    // キャラガチャ用キャラ紹介画像のロード
    public static void LoadCharaInfoProductImage(string id, System.Action<Texture2D> callbackLoadFinished) {
        // An id missing from the character master is replaced by "c00130", so a product image is
        // always requested.
        if(chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(id) == null) {
            id = "c00130";
        }

        string stFilePath            = CHARACTER_ASSET_BUNDLE_PATH + id + ".bytes";
        string fileNameFullPath      = CHARACTER_FILE_NAME_PATH + id + "/product_image/" + id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    // キャラ顔アップ画像のロード
    public static void LoadCharaFaceImage(string chara_id, string costume_id, System.Action<Texture2D> callbackLoadFinished) {
        // Unknown characters fall back to "c00130", and an empty costume id becomes the character
        // id. File name: a costume id containing "cos" is appended to "c_banner_" as is, otherwise
        // every "c" is removed first, so "c123" gives "c_banner_123". For "c123" the paths become
        // character_image/c123.bytes and
        // Assets/ExternalResources/character_image/c123/face_image/c_banner_123.png. A "cos" id
        // goes to costume/ instead.
        if(chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(chara_id) == null) {
            chara_id = "c00130";
        }

        if(StringExtension.IsNullOrNullStringOrEmpty(costume_id))
        {
            costume_id = chara_id;
        }

        string costumeFileName = "c_banner_";
        // Contains is case-sensitive and matches anywhere in the id. Replace removes every "c",
        // not just a leading one, so "cc1" would become "1".
        if(costume_id.Contains("cos"))
        {
            costumeFileName += costume_id;
        }
        else
        {
            costumeFileName += costume_id.Replace("c", string.Empty);
        }

        // The face image prefix is passed explicitly. CharaOrCosFilePath maps it to costume/ for
        // costume ids and leaves it as character_image/ otherwise.
        string stFilePath            = CharacterAssetBundleFullPath(costume_id, CHARACTER_FACE_IMAGE_ASSET_BUNDLE_PATH);
        string fileNameFullPath      = CharacterFileNameFullPath(costume_id, "/face_image/", costumeFileName, ".png", CHARACTER_FACE_IMAGE_FILE_NAME_PATH);
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    // キャラポーズ画像のロード
    public static void LoadCharaPoseImage(string chara_id, System.Action<Texture2D> callbackLoadFinished) {
        // Unlike most character loaders, there is no master fallback here. An unknown id simply
        // requests a bundle with that name.
        string stFilePath           = CHARACTER_ASSET_BUNDLE_PATH + chara_id + ".bytes";
        string fileNameFullPath     = CHARACTER_FILE_NAME_PATH + chara_id + "/pose_image/" + chara_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    /// <summary>
    /// Shifts the Image from its current localPosition by a fraction of the sprite's pixel size: x
    /// by width times the table's first fraction, y by height times its second. Without a table row
    /// it uses 0.5 and 0.8; a 400×600 sprite, for example, moves by (-200, -480). The shift is
    /// relative, so calling it twice moves the image twice. image.sprite must be set.
    /// </summary>
    public static void SetCenterFacePosPoseImage(string chara_id, Image image){
        
        // キャラごとのセンター位置テーブル
        var centerTable =chara_image_position_mast_Proxy.Get_chara_image_position_mast_VO_From_chara_id(chara_id);

        RectTransform rTransform = image.GetComponent<RectTransform>();
        Vector3 rPos = rTransform.localPosition;
        if(centerTable != null){
            rPos.x -= image.sprite.rect.width *  centerTable.face_position_pacentage[0];// x
            rPos.y -= image.sprite.rect.height * centerTable.face_position_pacentage[1];// y
        }
        else
        {
            rPos.x -= image.sprite.rect.width *  0.5f;
            rPos.y -= image.sprite.rect.height * 0.8f;
        }
        rTransform.localPosition = rPos;
    }
    
    // バストアップ画像のロード(通常衣装の場合)
    public static void LoadBustupCharaImage(string chara_id, System.Action<Texture2D> callbackLoadFinished) {
        // Delegates with the character id doubling as costume id, which selects the character's
        // default bustup.
        LoadBustupCharaImage(chara_id, chara_id, callbackLoadFinished);
    }

    // バストアップ画像のロード
    public static void LoadBustupCharaImage(string chara_id, string costume_id, System.Action<Texture2D> callbackLoadFinished) {
        // The fallback to "c00130" only affects the result when costume_id is empty, because the
        // paths below are built from costume_id. For example, chara "c123" with no costume gives
        // character/c123.bytes and .../character/c123/Bustup/c123.png. Costume "c123cos1" gives
        // costume/c123cos1.bytes and
        // Assets/ExternalResources/costume/c123cos1/Bustup/c123cos1.png.
        if(chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(chara_id) == null) {
            chara_id = "c00130";
        }

        if(StringExtension.IsNullOrNullStringOrEmpty(costume_id))
        {
            costume_id = chara_id;
        }

        string stFilePath          = CharacterAssetBundleFullPath(costume_id);
        string fileNameFullPath    = CharacterFileNameFullPath(costume_id, "/Bustup/", costume_id, ".png");
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    // プロフィール画像のロード
    public static void LoadCharaProfileImage(string chara_id, System.Action<Texture2D> callbackLoadFinished) {
        // An unknown id falls back to "c00130". The profile file name is "c_profile_" followed by
        // the id, inside the profile_image folder.
        if(chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(chara_id) == null) {
            chara_id = "c00130";
        }

        string stFilePath           = CHARACTER_ASSET_BUNDLE_PATH + chara_id + ".bytes";
        string fileNameFullPath     = CHARACTER_FILE_NAME_PATH + chara_id + "/profile_image/" + "c_profile_" + chara_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    // プロフィール画像のロード(DL済みキャラ画像を直接読み込める処理、アセットバンドル化に至ってない画像のため仮対応...)
    public static void LoadCharaProfileImageDirectly(string chara_id, System.Action<Texture2D> callbackLoadFinished) {
        // In LOCAL_ASSET mode this lowercases both paths and runs CoLoadAssetFromLocalDirectly on
        // the bundle manager against the bundle file under "Archive". In other modes it uses
        // mfAssetLoadAny with the paths in their original case. There is no master fallback here,
        // unlike LoadCharaProfileImage.
        if(SA.m_AssetBundleManager.LoadMode == AssetBundleManager.enLoadMode.LOCAL_ASSET) {
            string stFilePath = CHARACTER_ASSET_BUNDLE_PATH + chara_id + ".bytes";
            string stFilePath2 = CHARACTER_FILE_NAME_PATH + chara_id + "/profile_image/" + "c_profile_" + chara_id + ".png";
            // Both the bundle path and the in-bundle asset path are lowercased, but only on this
            // branch; the other branch passes them unchanged.
            stFilePath = stFilePath.ToLower();
            stFilePath2 = stFilePath2.ToLower();

            string fullPath = LocalFileManager.getFilePath(System.IO.Path.Combine("Archive", stFilePath));
            // The coroutine runs on the bundle manager's own MonoBehaviour, and
            // callbackLoadFinished is passed straight through, so what a missing file yields is
            // decided there.
            SA.m_AssetBundleManager.StartCoroutine(SA.m_AssetBundleManager.CoLoadAssetFromLocalDirectly<Texture2D>(fullPath, stFilePath2, callbackLoadFinished));
        }
        else {
            SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(CHARACTER_ASSET_BUNDLE_PATH + chara_id + ".bytes", CHARACTER_FILE_NAME_PATH + chara_id + "/profile_image/" + "c_profile_" + chara_id + ".png", (Texture2D aTexture2D) => {
                callbackLoadFinished?.Invoke(aTexture2D);
            });
        }
    }

    // バストアップ画像のロード(DL済みキャラ画像を直接読み込める処理、アセットバンドル化に至ってない画像のため仮対応...)
    public static void LoadCharaBustupImageDirectly(string chara_id, System.Action<Texture2D> callbackLoadFinished) {
        // Paths are built with the shared helpers, so a costume id is routed to costume/ folders
        // in both modes. The profile Directly loaders, by contrast, always build character paths.
        string stFilePath = CharacterAssetBundleFullPath(chara_id);                
        string stFilePath2 = CharacterFileNameFullPath(chara_id, "/Bustup/", chara_id, ".png");
        if(SA.m_AssetBundleManager.LoadMode == AssetBundleManager.enLoadMode.LOCAL_ASSET) {
            stFilePath = stFilePath.ToLower();
            stFilePath2 = stFilePath2.ToLower();           

            string fullPath = LocalFileManager.getFilePath(System.IO.Path.Combine("Archive", stFilePath));
            SA.m_AssetBundleManager.StartCoroutine(SA.m_AssetBundleManager.CoLoadAssetFromLocalDirectly<Texture2D>(fullPath, stFilePath2, callbackLoadFinished));
        }
        else {
            SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, stFilePath2, (Texture2D aTexture2D) => {
                callbackLoadFinished?.Invoke(aTexture2D);
            });
        }
    }

    // プロフィール台詞画像のロード
    public static void LoadCharaProfileSerifImage(string chara_id, System.Action<Texture2D> callbackLoadFinished) {
        // Same fallback as the profile image. The file is "c_banner_text_" followed by the id, in
        // the same profile_image folder.
        if(chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(chara_id) == null) {
            chara_id = "c00130";
        }

        string stFilePath           = CHARACTER_ASSET_BUNDLE_PATH + chara_id + ".bytes";
        string fileNameFullPath     = CHARACTER_FILE_NAME_PATH + chara_id + "/profile_image/" + "c_banner_text_" + chara_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    // プロフィール台詞画像のロード(DL済みキャラ画像を直接読み込める処理、アセットバンドル化に至ってない画像のため仮対応...)
    public static void LoadCharaProfileSerifImageDirectly(string chara_id, System.Action<Texture2D> callbackLoadFinished) {
        // Mirrors LoadCharaProfileImageDirectly for the serif image: lowercased local read in
        // LOCAL_ASSET mode, mfAssetLoadAny otherwise.
        if(SA.m_AssetBundleManager.LoadMode == AssetBundleManager.enLoadMode.LOCAL_ASSET) {
            string stFilePath = CHARACTER_ASSET_BUNDLE_PATH + chara_id + ".bytes";
            string stFilePath2 = CHARACTER_FILE_NAME_PATH + chara_id + "/profile_image/" + "c_banner_text_" + chara_id + ".png";
            stFilePath = stFilePath.ToLower();
            stFilePath2 = stFilePath2.ToLower();

            string fullPath = LocalFileManager.getFilePath(System.IO.Path.Combine("Archive", stFilePath));
            SA.m_AssetBundleManager.StartCoroutine(SA.m_AssetBundleManager.CoLoadAssetFromLocalDirectly<Texture2D>(fullPath, stFilePath2, callbackLoadFinished));
        }
        else {
            SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(CHARACTER_ASSET_BUNDLE_PATH + chara_id + ".bytes", CHARACTER_FILE_NAME_PATH + chara_id + "/profile_image/" + "c_banner_text_" + chara_id + ".png", (Texture2D aTexture2D) => {
                callbackLoadFinished?.Invoke(aTexture2D);
            });
        }
    }

    // リクエスト背景のロード
    public static void LoadRequestBGImage(string filename, System.Action<Texture2D> callbackLoadFinished) {
        // All request backgrounds share request/bg.bytes, and filename selects the png without an
        // extension.
        string stFilePath = "request/bg.bytes";
        string stFilePath2 = "Assets/ExternalResources/request/bg/" + filename + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, stFilePath2, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    // リクエスト出撃用のリクエスト種類画像のロード
    public static void LoadRequestTypeImageInSlot(string type_id, System.Action<Texture2D> callbackLoadFinished) {

        // A type id missing from the master returns without calling the callback at all. A caller
        // waiting on the callback never hears back.
        if(request_type_mast_Proxy.Get_request_type_mast_VO(type_id) == null)
        {
            return;
        }
        
        string filePath = "request/slot_type_image.bytes";
        string fileNameFullPath = "Assets/ExternalResources/request/slot_type_image/" + type_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(filePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    // リクエスト一覧用のリクエスト種類画像のロード
    public static void LoadRequestTypeImageInList(string type_id, System.Action<Texture2D> callbackLoadFinished) {

        // Same master guard as the slot variant. Only the bundle and folder, "quest_type_image",
        // differ.
        if(request_type_mast_Proxy.Get_request_type_mast_VO(type_id) == null)
        {
            return;
        }
        
        string filePath = "request/quest_type_image.bytes";
        string fileNameFullPath = "Assets/ExternalResources/request/quest_type_image/" + type_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(filePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    // エリア未開放アイコンのロード
    public static void LoadSalvageAreaGrayIcon(string area_id, System.Action<Texture2D> callbackLoadFinished) {

        // An area missing from the salvage master returns silently without invoking the callback.
        if(battle_salvage_area_mast_Proxy.Get_battle_salvage_area_mast_VO_From_area_id(area_id) == null)
        {
            return;
        }
        
        string filePath = "salvage/area_icon.bytes";
        // The gray icon is the area id with "_gray" appended, inside the shared area_icon bundle.
        string fileNameFullPath = "Assets/ExternalResources/salvage/area_icon/" + area_id + "_gray.png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(filePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    // 狩人の品位画像のロード
    public static void LoadHonor(string honorId, System.Action<Texture2D> callbackLoadFinished)
    {
        // Loads a texture from Resources at "AssetBundle/user_info_page/honor/" plus the id, not
        // through the bundle manager. The coroutine is tracked in m_CommonCanvasLoads so
        // StopLoadAsync can cancel it. The callback is invoked directly, so a null callback
        // throws.
        var id = honorId;
        // The variable is declared before it is assigned so the lambda can refer to it. The
        // closure reads routine when it runs, by which time it holds this coroutine.
        IEnumerator routine = null;
        routine = DummyDelayLoad<Texture2D>("AssetBundle/user_info_page/honor/" + id, tex => {
            m_CommonCanvasLoads.Remove(routine);
            callbackLoadFinished(tex);
        });
        // The entry is added before StartCoroutine because the coroutine runs synchronously up to
        // its first yield. If the request were already done, the callback's Remove would run
        // first, and a later Add would leave a finished routine listed.
        m_CommonCanvasLoads.Add(routine);
        SA.m_CommonCanvasCtrl.StartCoroutine(routine);
    }

    // アイテムアイコンのロード
    public static void LoadItemIconImagePool(string item_id, System.Action<string, Texture2D> callbackLoadFinished) {
        // The item id is returned with the texture so callers can match out-of-order results. The
        // asset path is item_icon/<id>.png, which differs from the item_icon/<id>/<id>.png used by
        // LoadItemIconSprite.
        string filePath             = "item_icon/" + item_id + ".bytes";
        string fileNameFullPath     = "Assets/ExternalResources/item_icon/" + item_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(filePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(item_id, aTexture2D);
        });
    }

    // キャラアイコンのロード
    public static void LoadCharaIconImagePool(string chara_id, System.Action<string, Texture2D> callbackLoadFinished) {
        // After the fallback, the callback receives the resolved id. An unknown id is therefore
        // reported back as "c00130", not as the id the caller asked for.
        if(chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(chara_id) == null) {
            chara_id = "c00130";
        }

        string filePath             = CHARACTER_ASSET_BUNDLE_PATH + chara_id + ".bytes";
        string fileNameFullPath     = CHARACTER_FILE_NAME_PATH + chara_id + "/icon/" + chara_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(filePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(chara_id, aTexture2D);
        });
    }

    public static void LoadAccessoryBattleIconImage(string accessory_battle_icon_id, System.Action<Sprite> callbackLoadFinished) {
        // The sprite is built with a centre pivot from whatever texture arrives. The
        // null-conditional only guards the callback, not the texture.
        string filePath             = "accessory/" + accessory_battle_icon_id + ".bytes";
        string fileNameFullPath     = "Assets/ExternalResources/accessory/" + accessory_battle_icon_id + "/battle_icon/" + accessory_battle_icon_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(filePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(Sprite.Create(aTexture2D,new Rect(0f,0f,aTexture2D.width,aTexture2D.height), new Vector2(0.5f, 0.5f)));
        });
    }

    // キャラ改修アイコンのロード
    public static void LoadCharaReviseIconImage(string type, uint set, System.Action<Texture2D> callbackLoadFinished) {
        // The format pads set to at least three digits after type: type "a" with set 7 gives
        // "a007", and set 1234 gives "a1234".
        string charaReviseIconStr = string.Format("{0}{1:000}", type, set);
        string filePath             = "chara_revise/icon.bytes";
        string fileNameFullPath     = "Assets/ExternalResources/chara_revise/icon/" + charaReviseIconStr + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(filePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    // MyPageのバナー画像のロード
    public static void LoadMyPageBannerImage(string banner_id, System.Action<Texture2D> callbackLoadFinished)
    {
        // Each banner has its own bundle, with the png at the root of the banner's folder.
        string filePath         = "mypage/" + banner_id + ".bytes";
        string fileNameFullPath = "Assets/ExternalResources/mypage/" + banner_id + "/" + banner_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(filePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(aTexture2D);
        });
    }

    /// <summary>
    /// ローカルに保存済みの画像を読み込む
    /// </summary>
    /// <param name="url"></param>
    /// <param name="fileName"></param>
    /// <param name="directoryPass"></param>
    /// <param name="callbackLoadFinished"></param>
    public static void LoadServerAssetImage(string url, string fileName, string directoryPass ,System.Action<Texture2D> callbackLoadFinished) {
        // Reads a previously saved image from local storage. The directory and file are resolved
        // through LocalFileManager, and every path calls the callback synchronously before
        // returning. A missing directory, a missing file, an image treated as deleted, or any
        // exception during reading or decoding all answer null, so callers must accept null and
        // must pass a non-null callback.
        string fullDirectoryPass = LocalFileManager.getFilePath(directoryPass);
        if(!System.IO.Directory.Exists(fullDirectoryPass))
        {
            m_BaseDebug.Log("Directory not Found");
            callbackLoadFinished(null);
            return;
        }

        try
        {
            string combineFileName = LocalFileManager.getFilePath(System.IO.Path.Combine(directoryPass, fileName));
            if(System.IO.File.Exists(combineFileName))
            {
                byte[] bytes = System.IO.File.ReadAllBytes(combineFileName);
                // The file bytes are decoded through OutGameUtility and then encoded back to PNG,
                // so the comparison below measures the re-encoded image rather than the file on
                // disk.
                var tex = OutGameUtility.GetTexture2DPlaneForWebImage(bytes);

                var encodeTextureBytes = tex.EncodeToPNG();
                // The match is on byte length alone. Any image whose PNG encoding has exactly as
                // many bytes as OutGameConst.questionMarkPNG is also answered with null.
                if(encodeTextureBytes.Length == OutGameConst.questionMarkPNG.Length)
                {
                    // Masterで消された画像はnullを返すようにする
                    callbackLoadFinished(null);
                }
                else
                {
                    callbackLoadFinished(tex);
                }
            }
            else
            {
                m_BaseDebug.Log("File not Found -> " + fileName);
                callbackLoadFinished(null);
            }
        }
        catch (System.Exception ex)
        {
            // Any exception from reading, decoding or encoding is logged and turned into a null
            // result, so a failure never escapes to the caller.
            m_BaseDebug.Log("SYSTEM ERROR -> You must be Investigation" + ex);
            callbackLoadFinished(null);
        }
    }

    // UIプレハブのロード
    public static void LoadUIPrefab(string assetPath, System.Action<GameObject> callbackLoadFinished) {
        // assetPath is a Resources path without extension. The coroutine runs on SA.m_SQManager
        // and is not tracked, so StopLoadAsync does not stop it.
        SA.m_SQManager.StartCoroutine(DummyDelayLoad<GameObject>(assetPath, callbackLoadFinished));
    }

    // 汎用プレハブのロード
    public static void LoadPrefab(string assetPath, System.Action<GameObject> callbackLoadFinished) {
        // Identical to LoadUIPrefab: an untracked Resources load on SA.m_SQManager, with null
        // passed to the callback on failure.
        SA.m_SQManager.StartCoroutine(DummyDelayLoad<GameObject>(assetPath, callbackLoadFinished));
    }
    

    // バトル敵の画像プレハブのロード
    public static void LoadBattleEnemyImagePrefab(string anime_id, System.Action<GameObject> callbackLoadFinished) {

        string stFilePath           = "battle_Enemy/" + anime_id + ".bytes";
        // The battle image prefab shares the enemy's per-anime-id bundle with its icon and
        // gimmick.
        string fileNameFullPath     = "Assets/ExternalResources/battle_Enemy/" + anime_id + "/Image/" + anime_id + ".prefab";
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>(stFilePath, fileNameFullPath, (GameObject aGameObject) => {
            if(null != aGameObject) {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(aGameObject);
            }
            callbackLoadFinished?.Invoke(aGameObject);
        });
    }
    
    // バトルエフェクトのプレハブのロード
    public static void LoadBattleEffectPrefab(string effectId, System.Action<string, GameObject> callbackLoadFinished, bool isForceLoad = false) {
        // キャッシュの呼び出し
        if(!isForceLoad){
                // Unless isForceLoad is set, the resident manager is asked first, and a hit
                // answers immediately without a shader reset. A forced load still goes to the
                // bundle, but nothing here stores the result back into that cache.
                var cahcePrefab = SA.m_ResidentResourceManager.FindBattleEffect(effectId);
                if(cahcePrefab != null){
                    callbackLoadFinished?.Invoke(effectId, cahcePrefab);
                return;
            }
        }
       
        // エフェクト
        string stFilePath           = "battle_Effect/" + effectId + ".bytes";
        // Effect prefabs sit directly under battle_Effect with no per-id folder, one bundle per
        // effect id.
        string fileNameFullPath     = "Assets/ExternalResources/battle_Effect/" + effectId + ".prefab";
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>(stFilePath, fileNameFullPath, (GameObject aGameObject) => {
            if(null != aGameObject) {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(aGameObject);
            }
            callbackLoadFinished?.Invoke(effectId, aGameObject);
        });
    }
    
    // バトルギミックのモデルのロード
    public static void LoadBattleGimmickPrefab(string anime_id, System.Action<GameObject> callbackLoadFinished) {

        // Gimmick models come from the same per-anime-id enemy bundle, from the Gimmick folder.
        string stFilePath           = "battle_Enemy/" + anime_id + ".bytes";
        string fileNameFullPath     = "Assets/ExternalResources/battle_Enemy/" + anime_id + "/Gimmick/" + anime_id + ".prefab";
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>(stFilePath, fileNameFullPath, (GameObject aGameObject) => {
            if(null != aGameObject) {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(aGameObject);
            }
            callbackLoadFinished?.Invoke(aGameObject);
        });
    }

    // バトル地形(エネミー)のプレハブのロード
    public static void LoadBattleMapEnemyPrefab(string chapterQuestId, int waveNo, System.Action<GameObject> callbackLoadFinished) {
        // waveNo is zero-padded to five digits. For example, chapterQuestId "q1" with wave 3 gives
        // "Battle_Map/q1_00003", so the bundle is Battle_Map/q1_00003.bytes and the asset is
        // Assets/ExternalResources/Battle_Map/q1_00003/Map/q1_00003.prefab, with the Replace
        // stripping the folder prefix for the file name.
        string fileName = "Battle_Map/" + chapterQuestId + "_" + waveNo.ToString("D5");
        UnityEngine.Debug.Log(string.Concat("LoadBattleMapPrefab[", fileName, "]")); 
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>( fileName + ".bytes",
                                                            "Assets/ExternalResources/" + fileName + "/Map/" + fileName.Replace("Battle_Map/","") +".prefab", (GameObject aGameObject) => {
            if(null != aGameObject) {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(aGameObject);
            }
            callbackLoadFinished?.Invoke(aGameObject);
        });
    }
    
    // バトル背景のロード
    public static void LoadBattleFieldPrefab(string assetPath, System.Action<GameObject> callbackLoadFinished) {
        // assetPath must contain at least three '/'-separated segments, or indexing throws. Only
        // the third segment names the bundle and prefab; the first two are just logged, and
        // anything after the third is ignored. For example, "a/b/f1" gives Battle_Field/f1.bytes
        // and Assets/ExternalResources/Battle_Field/f1/f1.prefab.
        string[] dirNames = assetPath.Split('/');
        string dir01 = dirNames[0];
        string dir02 = dirNames[1];
        string fileName = dirNames[2];
        
        UnityEngine.Debug.Log (string.Concat("LoadBattleFieldPrefab[dir01:", dir01, " dir02:", dir02, " fileName:", fileName, "]"));
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("Battle_Field/" + fileName + ".bytes",
                                                            "Assets/ExternalResources/Battle_Field/"+ fileName + "/" + fileName + ".prefab" , (GameObject aGameObject) => {
            if(null != aGameObject) {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(aGameObject);
            }
            callbackLoadFinished?.Invoke(aGameObject);
        });
    }
    
    // バトルのバフアイコン画像ロード
    public static void LoadBuffIconImage(string buff_id, System.Action<Sprite> callbackLoadFinished) {
        // Each buff icon has its own bundle. The texture is wrapped in a centre-pivot Sprite for
        // the callback.
        string stFilePath           = "Battle_BuffIcon/" + buff_id + ".bytes";
        string fileNameFullPath     = "Assets/ExternalResources/Battle_BuffIcon/" + buff_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(Sprite.Create( aTexture2D,new Rect(0f,0f,
                                                         aTexture2D.width,aTexture2D.height), 
                                                        new Vector2(0.5f, 0.5f)));
        });
    }
    
    // アドベンチャーシナリオデータ
    public static void LoadAdventureScript(string sAdventureScenarioID, System.Action<TextAsset> callbackLoadFinished) {
        // The default is a per-id bundle in a folder named after the id. An id that parses as a
        // number once every "m" is removed goes to the shared main bundle, so "m12" and even a
        // plain "12" use main.bytes. Otherwise, removing "c" selects a bundle named by the first 6
        // characters, and removing "ev" selects one named by the first 8. For example, "c1234567"
        // gives c12345.bytes with c12345/c1234567.txt. Ids shorter than those lengths throw in
        // Substring.
        string stFilePath = "Adventure_ScriptData/" + sAdventureScenarioID + "/" + sAdventureScenarioID + ".bytes";
        string stFilePath2 = "Assets/ExternalResources/Adventure_ScriptData/" + sAdventureScenarioID + ".txt";
        long nValue = 0;
        if(long.TryParse(sAdventureScenarioID.Replace("m", ""), out nValue) == true) {
            stFilePath = "Adventure_ScriptData/main.bytes";
            stFilePath2 = "Assets/ExternalResources/Adventure_ScriptData/main/" + sAdventureScenarioID + ".txt";
        }
        else if(long.TryParse(sAdventureScenarioID.Replace("c", ""), out nValue) == true) {
            stFilePath = "Adventure_ScriptData/" + sAdventureScenarioID.Substring(0, 6) + ".bytes";
            stFilePath2 = "Assets/ExternalResources/Adventure_ScriptData/" + sAdventureScenarioID.Substring(0, 6) + "/" + sAdventureScenarioID + ".txt";
        }
        else if(long.TryParse(sAdventureScenarioID.Replace("ev", ""), out nValue) == true) {
            stFilePath = "Adventure_ScriptData/" + sAdventureScenarioID.Substring(0, 8) + ".bytes";
            stFilePath2 = "Assets/ExternalResources/Adventure_ScriptData/" + sAdventureScenarioID.Substring(0, 8) + "/" + sAdventureScenarioID + ".txt";
        }
        
        SA.m_AssetBundleManager.mfAssetLoadAny<TextAsset>(stFilePath, stFilePath2, (TextAsset aTextAsset) => {
            callbackLoadFinished?.Invoke(aTextAsset);
        });
    }
    
    // アドベンチャー／背景画像のロード
    public static void LoadAdventureBg(string sName, System.Action<string, Texture2D> callbackLoadFinished) {
        // Only the bundle name drops "Adventure" from sName; the asset path keeps the full name.
        // For example, "Adventurebg1" gives bg/bg1.bytes and
        // Assets/ExternalResources/bg/Adventurebg1/Adventure/Adventurebg1.png.
        string stFilePath           = "bg/" + sName.Replace("Adventure", "") + ".bytes";
        string stFilePath2          = "Assets/ExternalResources/bg/" + sName + "/Adventure/" + sName + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, stFilePath2, (Texture2D aTexture2D) => {
            callbackLoadFinished?.Invoke(sName, aTexture2D);
        });
    }
    
   // アドベンチャー／キャラ画像のロード
    public static void LoadAdventureChar(string sName, System.Action<string, Texture2D> callbackLoadFinished) {
        // The first six characters select the character bundle and folder, so sName must be at
        // least six characters long. For example, "abc123_x" reads
        // Assets/ExternalResources/character/abc123/Char/abc123_x.png from character/abc123.bytes.
        string charaType = sName.Substring(0, 6);
        string stFilePath           = CHARACTER_ASSET_BUNDLE_PATH + charaType + ".bytes";
        string stFilePath2          = CHARACTER_FILE_NAME_PATH + charaType + "/Char/" + sName + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, stFilePath2, (Texture2D sTex2DTmp) => {
            callbackLoadFinished?.Invoke(sName, sTex2DTmp);
        });
    }
    
    // パーティーの画像のロード
    public static void LoadBattlePrefab(string sName, System.Action<string, GameObject> callbackLoadFinished, bool isForceLoad = false) {

        // バトル関係はキャッシュ前提なので直接キャッシュの呼び出し
        if(!isForceLoad){
                // A cache hit answers immediately. A miss loads synchronously from Resources at
                // "Battle/<name>", not from a bundle, so the callback runs before this method
                // returns on both paths. A null prefab is forwarded unchanged.
                var cahcePrefab = SA.m_ResidentResourceManager.FindBattleUI(sName);
                if(cahcePrefab != null){
                    callbackLoadFinished?.Invoke(sName, cahcePrefab);
                return;
            }
        }
        GameObject prefab = Resources.Load<GameObject>("Battle/" + sName);

        if(null != prefab) {
            // ロードした直後にシェーダを再設定
            mfReSetSpineShader(prefab);
        }
        callbackLoadFinished?.Invoke(sName, prefab);
    }

    // バトルUIの追加演出プレハブのロード
    public static void LoadBattleExtraUIPrefab(string chara_id, System.Action<GameObject> callbackLoadFinished)
    {
        string stFilePath = CHARACTER_ASSET_BUNDLE_PATH + chara_id + ".bytes";
        // The extra battle UI prefab lives in the character bundle's BattleUI folder, named after
        // the character id.
        string fileNameFullPath = CHARACTER_FILE_NAME_PATH + chara_id + "/BattleUI/" + chara_id + ".prefab";
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>(stFilePath, fileNameFullPath, (GameObject aGameObject) => {
            if(null != aGameObject) {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(aGameObject);
            }
            callbackLoadFinished?.Invoke(aGameObject);
        });
    }

    public static void UnLoadBattlePrefab(string sName) {
        // Releases what the bundle manager holds for scene_ui/Battle.bytes as a whole, regardless
        // of which prefab name is given.
        SA.m_AssetBundleManager.mfAssetUnLoadDependencies("scene_ui/Battle.bytes");
    }
    
    // インフォメーションのプレハブのロード
    public static void LoadInfomationPrefab(string sName, System.Action<string, GameObject> callbackLoadFinished) {
        // The bundle name is all lowercase while the asset folder is "UserInfoPage".
        // UnLoadInfomationPrefab must use the exact same bundle string to release it.
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("scene_ui/userinfopage.bytes",
                                                           "Assets/ExternalResources/scene_ui/UserInfoPage/" + sName + ".prefab", (GameObject aGameObject) => {
            callbackLoadFinished?.Invoke(sName, aGameObject);
        });
    }
    
    public static void UnLoadInfomationPrefab(string sName) {
        // Counterpart of LoadInfomationPrefab; the whole shared bundle is released, not one
        // prefab.
        SA.m_AssetBundleManager.mfAssetUnLoadDependencies("scene_ui/userinfopage.bytes");
    }
    
    // クエスト情報のプレハブのロード
    public static void LoadQuestInfoPrefab(string sName, System.Action<string, GameObject> callbackLoadFinished) {
        // Quest info prefabs share scene_ui/questinfo.bytes, and sName selects the prefab inside
        // the QuestInfo folder.
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("scene_ui/questinfo.bytes",
                                                           "Assets/ExternalResources/scene_ui/QuestInfo/" + sName + ".prefab", (GameObject aGameObject) => {
            callbackLoadFinished?.Invoke(sName, aGameObject);
        });
    }
    
    public static void UnLoadQuestInfoPrefab(string sName) {
        // Releases the shared quest info bundle.
        SA.m_AssetBundleManager.mfAssetUnLoadDependencies("scene_ui/questinfo.bytes");
    }
    
    // アドベンチャーのプレハブのロード
    public static void LoadAdventurePrefab(string sName, System.Action<string, GameObject> callbackLoadFinished, bool isForceLoad = false) {
        // キャッシュの呼び出し
        if(!isForceLoad){
                // As with battle effects, the resident cache answers first unless isForceLoad is
                // set. A forced load reads the bundle but does not refill the cache here.
                var cahcePrefab = SA.m_ResidentResourceManager.FindAdventureUI(sName);
                if(cahcePrefab != null){
                    callbackLoadFinished?.Invoke(sName, cahcePrefab);
                return;
            }
        }
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("scene_ui/Adventure.bytes",
                                                           "Assets/ExternalResources/scene_ui/Adventure/prefab/" + sName + ".prefab", (GameObject aGameObject) => {
            callbackLoadFinished?.Invoke(sName, aGameObject);
        });
    }
    
    // アドベンチャーのプレハブをアンロード
    public static void UnLoadAdventurePrefab(string sName) {
        // Releases the whole adventure UI bundle that LoadAdventurePrefab reads on a cache miss.
        SA.m_AssetBundleManager.mfAssetUnLoadDependencies("scene_ui/Adventure.bytes");
    }
    
    // キャラ／psbのロード
    public static void LoadAdventurePSB(string sName, System.Action<string, TextAsset> callbackLoadFinished) {
        
        // Every "psb" is removed to get the character or costume id: "abcpsb" gives "abc", read
        // from character/abc.bytes at
        // Assets/ExternalResources/character/abc/motion_image/abcpsb.bytes. A costume id
        // containing "cos" is routed to the costume/ folders.
        string charaCostumeType = sName.Replace("psb", "");

        string stFilePath   = CharacterAssetBundleFullPath(charaCostumeType);
        string stFilePath2  = CharacterFileNameFullPath(charaCostumeType, "/motion_image/", sName, ".bytes");
        SA.m_AssetBundleManager.mfAssetLoadAny<TextAsset>(stFilePath, stFilePath2, (TextAsset aTextAsset) => {
            callbackLoadFinished?.Invoke(sName, aTextAsset);
        });
    }

    // キャラ／psbのダウンロードのみ開始
    public static void DownloadOnlyPSB(string sName, System.Action callbackLoadFinished) {
        // The name is used unchanged as the bundle name, with no "psb" stripping: "abc" gives
        // character/abc.bytes, and a name containing "cos" goes to costume/. The callback receives
        // no asset, only notice that the download step has finished.
        string bundlePath   = CharaOrCosFilePath(sName, CHARACTER_ASSET_BUNDLE_PATH) + sName + ".bytes";
        SA.m_AssetBundleManager.mfAssetbundleDownloadOnly(bundlePath, ()=>
        {
             callbackLoadFinished?.Invoke();
        }); 
    }

    // キャラ／psbのロード
    public static void LoadPSB(string sName, System.Action<TextAsset> callbackLoadFinished) {
        // Adapts LoadAdventurePSB to a single-argument callback by dropping the name it echoes
        // back.
        LoadAdventurePSB(sName, (_sName, aTextAsset)=>
        {
             callbackLoadFinished?.Invoke(aTextAsset);
        }); 
    }
    
     // アーカイブプレハブのロード
    public static void LoadArchivePrefab(string sName, System.Action<string, GameObject> callbackLoadFinished) {
        // Archive prefabs share scene_ui/Archive.bytes, and sName selects the prefab in the
        // Archive folder.
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("scene_ui/Archive.bytes",
                                                           "Assets/ExternalResources/scene_ui/Archive/" + sName + ".prefab", (GameObject aGameObject) => {
            callbackLoadFinished?.Invoke(sName, aGameObject);
        });
    }
    
    public static void UnLoadArchivePrefab() {
        // Releases the shared archive UI bundle.
        SA.m_AssetBundleManager.mfAssetUnLoadDependencies("scene_ui/Archive.bytes");
    }

    public static void LoadExcelMasterAny<T>(string sName, System.Action<T> callbackLoadFinished) where T : class {
        // Each master is its own bundle holding one ".asset" of the caller's chosen type T. A type
        // mismatch is resolved inside the bundle manager, not here.
        SA.m_AssetBundleManager.mfAssetLoadAny<T>("ExcelMaster/" + sName + ".bytes",
                                                  "Assets/ExternalResources/ExcelMaster/" + sName + ".asset", (T aAssets) => {
            callbackLoadFinished?.Invoke(aAssets);
        });
    }

    // シェーダの再設定
    public static void mfReSetSpineShader(GameObject gSpineGameObject) {
    }

    // シェーダの再設定
    public static void mfReSetSpineShader(MeshRenderer mMeshRenderer) {
        // Walks _sShaders in order. For the first name that Shader.Find resolves and that at least
        // one material uses, it rebinds every material with that shader name and stops. Materials
        // using a later name in the list are left untouched when an earlier name already matched.
        if(null == mMeshRenderer) {
            return;
        }
        // sharedMaterials returns the shared material assets, so changes here reach every renderer
        // that uses them, not just this one.
        Material[] mats = mMeshRenderer.sharedMaterials;
        if(null == mats) {
            return;
        }

        bool bSetOK = false;
        foreach(string stShaderName in _sShaders) {
            // The flag is reset for each name so that the break below fires only when the current
            // name matched.
            bSetOK = false;
            Shader shader = Shader.Find(stShaderName);
            if(null == shader) {
                // 見つからなかったので、次
                continue;
            }

            //（暫定）リネーム相当、リソースとして持つしか無くすれば見かけのシェーダ名は変えなくて良い。
            foreach(Material mat in mats) {
                if(null == mat) {
                    continue;
                }
                if(null == mat.shader) {
                    continue;
                }
                if(mat.shader.name == stShaderName) {
                    // The material is rebound to the shader instance that Shader.Find resolves for
                    // the same name in the running player. The visible shader name does not
                    // change.
                    mat.shader = shader;
                    bSetOK = true;
                }
            }

            if(bSetOK) {
                break;
            }
        }
    }

    /**
     * シェーダの再設定
     */
    public static void mfReSetSpineShader(Image mImage) {
        // Handles a single material and stops at the first name that both resolves and matches the
        // material's shader.
        if(null == mImage) {
            return;
        }
        // Graphic.material falls back to the default UI material when none is assigned, so a
        // change here can reach every Image that uses that default.
        Material mat = mImage.material;
        if(null == mat) {
            return;
        }

        foreach(string stShaderName in _sShaders) {
            Shader shader = Shader.Find(stShaderName);
            if(null == shader) {
                // 見つからなかったので、次
                continue;
            }

            //（暫定）リネーム相当、リソースとして持つしか無くすれば見かけのシェーダ名は変えなくて良い。
            if(mat.shader.name == stShaderName) {
                mat.shader = shader;
                break;
            }
        }
    }

    /// <summary>
    /// Only the first shared material is checked. Renderers with several materials need the
    /// MeshRenderer overload to cover them all.
    /// </summary>
    public static void mfReSetSpineShader(Renderer sRdr) {
        if(null == sRdr) {
            return;
        }
        Material mat = sRdr.sharedMaterial;
        if(null == mat) {
            return;
        }

        foreach(string stShaderName in _sShaders) {
            Shader shader = Shader.Find(stShaderName);
            if(null == shader) {
                // 見つからなかったので、次
                continue;
            }

            //（暫定）リネーム相当、リソースとして持つしか無くすれば見かけのシェーダ名は変えなくて良い。
            if(mat.shader.name == stShaderName) {
                mat.shader = shader;
                break;
            }
        }
    }

    /// <summary>
    /// Only the particle renderer's first shared material is examined; other material slots are not
    /// touched.
    /// </summary>
    public static void mfReSetSpineShader(ParticleSystemRenderer sParticleSysRdr) {
        if(null == sParticleSysRdr) {
            return;
        }
        Material mat = sParticleSysRdr.sharedMaterial;
        if(null == mat) {
            return;
        }

        foreach(string stShaderName in _sShaders) {
            Shader shader = Shader.Find(stShaderName);
            if(null == shader) {
                // 見つからなかったので、次
                continue;
            }

            //（暫定）リネーム相当、リソースとして持つしか無くすれば見かけのシェーダ名は変えなくて良い。
            if(mat.shader.name == stShaderName) {
                mat.shader = shader;
                break;
            }
        }
    }

    /// <summary>
    /// Same single-material rule as the Image overload, applied to the Text's material.
    /// </summary>
    public static void mfReSetSpineShader(Text mText) {
        if(null == mText) {
            return;
        }
        Material mat = mText.material;
        if(null == mat) {
            return;
        }

        foreach(string stShaderName in _sShaders) {
            Shader shader = Shader.Find(stShaderName);
            if(null == shader) {
                // 見つからなかったので、次
                continue;
            }

            //（暫定）リネーム相当、リソースとして持つしか無くすれば見かけのシェーダ名は変えなくて良い。
            if(mat.shader.name == stShaderName) {
                mat.shader = shader;
                break;
            }
        }
    }
#region LoadSprite

    /// <summary>
    /// Passes back the id the caller asked for, not the "c00130" fallback that LoadCharaIconSprite
    /// may substitute. This is the reverse of LoadCharaIconImagePool.
    /// </summary>
    public static void LoadCharaIconSpriteWithCheck(string chara_id, System.Action<Sprite, string> callbackLoadFinished, bool isPool = true)
    {
        LoadCharaIconSprite(chara_id, s => 
        {
            callbackLoadFinished(s, chara_id);
        }, isPool);
    }

    // キャラアイコンのスプライトロード
    public static void LoadCharaIconSprite(string chara_id, System.Action<Sprite> callbackLoadFinished, bool isPool = true) {
        // The pool is keyed by the raw id after fallback, in the same dictionary as item ids,
        // accessory ids, "item_omake_" keys and "bg/" keys. On a hit, IncrementLife is called on
        // the pooled entry before its Sprite is handed out, and the callback runs before this
        // method returns.
        if(chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(chara_id) == null) {
            chara_id = "c00130";
        }

        // プールにあったらそれを返す
        if(SA.poolDictionaryCtrl.ContainsSprite(chara_id))
        {
            var sp = SA.poolDictionaryCtrl.GetSprite(chara_id);
            sp.IncrementLife();
            callbackLoadFinished(sp.poolItem as Sprite);
            return;
        }

        // キャラアイコン
        string stFilePath           = CHARACTER_ASSET_BUNDLE_PATH + chara_id + ".bytes";
        string fileNameFullPath     = CHARACTER_FILE_NAME_PATH + chara_id + "/icon/" + chara_id + ".png";
        // On a miss the sprite is created, given to the callback, and then pooled if isPool is
        // set. Two requests for the same id issued before either finishes each start a load and
        // each reach AddSprite with that key.
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            // Without a callback no sprite is built and nothing is pooled, so a call with a null
            // callback has no lasting effect.
            if(null != callbackLoadFinished) {
                var sp = Sprite.Create(aTexture2D, new Rect(0.0f, 0.0f, aTexture2D.width, aTexture2D.height), new Vector2(0.5f, 0.5f));
                callbackLoadFinished(sp);

                if(isPool)
                {
                    SA.poolDictionaryCtrl.AddSprite(chara_id, new PoolItem(sp));
                }
            }
        });
    }
    
    public static void LoadItemIconSpriteWithCheck(string item_id, System.Action<Sprite, string> callbackLoadFinished, string iconType = "",  bool isPool = true)
    {
        LoadItemIconSprite(item_id, s => 
        {
            callbackLoadFinished(s, item_id);
        }, iconType, isPool);
    }
    
    // アイテムアイコンのスプライトロード
    public static void LoadItemIconSprite(string item_id, System.Action<Sprite> callbackLoadFinished, string iconType = "", bool isPool = true) {

        // 表記を分岐させるのに使用  
        if((iconType != string.Empty) && (iconType != OutGameConst.item_icon_bg)) {
            // Any non-empty iconType other than OutGameConst.item_icon_bg replaces the item with
            // the fixed "i00103". That replaced id is also the pool key, while the WithCheck
            // wrapper still reports the original id.
            item_id = "i00103";
        }

        // プールにあったらそれを返す
        if(SA.poolDictionaryCtrl.ContainsSprite(item_id))
        {
            var sp = SA.poolDictionaryCtrl.GetSprite(item_id);
            sp.IncrementLife();
            callbackLoadFinished(sp.poolItem as Sprite);
            return;
        }

        // アイテムアイコン
        string stFilePath           = "item_icon/" + item_id + ".bytes";
        // This path adds a per-item folder, item_icon/<id>/<id>.png, unlike LoadItemIconImagePool.
        string fileNameFullPath     = "Assets/ExternalResources/item_icon/" + item_id + "/" + item_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            if(null != callbackLoadFinished) {
                var sp = Sprite.Create(aTexture2D, new Rect(0.0f, 0.0f, aTexture2D.width, aTexture2D.height), new Vector2(0.5f, 0.5f));
                callbackLoadFinished(sp);

                if(isPool)
                {
                    SA.poolDictionaryCtrl.AddSprite(item_id, new PoolItem(sp));
                }
            }
        });
    }
    
    public static void LoadItemOmakeSpriteWithCheck(int group_key, System.Action<Sprite, int> callbackLoadFinished, bool isPool = true)
    {
        LoadItemOmakeSprite(group_key, s => 
        {
            callbackLoadFinished(s, group_key);
        }, isPool);
    }
    
    // アイテム（おまけ）アイコンのスプライトロード
    public static void LoadItemOmakeSprite(int group_key, System.Action<Sprite> callbackLoadFinished, bool isPool = true) {

        // The group key is formatted into the pool key and file name at once: 12 gives
        // "item_omake_12", read from the shared system_ui/item_omake.bytes.
        var baseName = string.Format("item_omake_{0}", group_key);

        // プールにあったらそれを返す
        if(SA.poolDictionaryCtrl.ContainsSprite(baseName))
        {
            var sp = SA.poolDictionaryCtrl.GetSprite(baseName);
            sp.IncrementLife();
            callbackLoadFinished(sp.poolItem as Sprite);
            return;
        }

        // アイテムアイコン
        string stFilePath           = "system_ui/item_omake.bytes";
        string fileNameFullPath     = "Assets/ExternalResources/system_ui/item_omake/" + baseName + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            if(null != callbackLoadFinished) {
                var sp = Sprite.Create(aTexture2D, new Rect(0.0f, 0.0f, aTexture2D.width, aTexture2D.height), new Vector2(0.5f, 0.5f));
                callbackLoadFinished(sp);

                if(isPool)
                {
                    SA.poolDictionaryCtrl.AddSprite(baseName, new PoolItem(sp));
                }
            }
        });
    }
    
    public static void LoadAccessoryIconSpriteWithCheck(string accessory_id, System.Action<Sprite, string> callbackLoadFinished)
    {
        // This wrapper passes no isPool, so the default of true applies and results are always
        // pooled.
        LoadAccessoryIconSprite(accessory_id, s => 
        {
            callbackLoadFinished(s, accessory_id);
        });
    }
    
    // アクセサリアイコンのスプライトロード
    public static void LoadAccessoryIconSprite(string accessory_id, System.Action<Sprite> callbackLoadFinished, bool isPool = true) {

        // プールにあったらそれを返す
        if(SA.poolDictionaryCtrl.ContainsSprite(accessory_id))
        {
            var sp = SA.poolDictionaryCtrl.GetSprite(accessory_id);
            sp.IncrementLife();
            callbackLoadFinished(sp.poolItem as Sprite);
            return;
        }

        // アクセサリアイコン
        string stFilePath           = "accessory/" + accessory_id + ".bytes";
        string fileNameFullPath     = "Assets/ExternalResources/accessory/" + accessory_id + "/icon/" + accessory_id + ".png";
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(stFilePath, fileNameFullPath, (Texture2D aTexture2D) => {
            // Unlike the other sprite loaders, a null texture skips the callback entirely. On
            // failure the caller gets no answer, and nothing is pooled.
            if(null != callbackLoadFinished 
            && aTexture2D != null) {
                var sp = Sprite.Create(aTexture2D, new Rect(0.0f, 0.0f, aTexture2D.width, aTexture2D.height), new Vector2(0.5f, 0.5f));
                callbackLoadFinished(sp);

                if(isPool)
                {
                    SA.poolDictionaryCtrl.AddSprite(accessory_id, new PoolItem(sp));
                }
            }
        });
    }

    // 背景スプライト取得
    public static void LoadBackground(string bg_id, System.Action<Sprite> callbackLoadFinished, bool isPool = true){
        // The "bg/" prefix keeps background sprites apart from the icon keys in the shared pool.
        // The callback is invoked on every path without a null check.
        var poolKey = "bg/" + bg_id;
        if(SA.poolDictionaryCtrl.ContainsSprite(poolKey))
        {
            var sp = SA.poolDictionaryCtrl.GetSprite(poolKey);
            sp.IncrementLife();
            callbackLoadFinished(sp.poolItem as Sprite);
            return;
        }
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>("bg/" + bg_id + ".bytes", "Assets/ExternalResources/bg/" + bg_id + "/Adventure/" + bg_id + ".png", (Texture2D aTexture2D) => {
                var sp = Sprite.Create(aTexture2D, new Rect(0.0f, 0.0f, aTexture2D.width, aTexture2D.height), new Vector2(0.5f, 0.5f));
                callbackLoadFinished(sp);
                if(isPool)
                {
                    SA.poolDictionaryCtrl.AddSprite(poolKey, new PoolItem(sp));
                }
            }
        );
    }

    // 背景サムネスプライト取得
    public static void LoadBackgroundThumbnailSprite(string bg_id, System.Action<Sprite> callbackLoadFinished){
        // Thumbnails are not pooled, so each call loads and builds a new Sprite.
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>("bg/" + bg_id + ".bytes", "Assets/ExternalResources/bg/" + bg_id + "/thumbnail/" + bg_id + ".png", (Texture2D aTexture2D) => {
                if(null != callbackLoadFinished) {
                    var sp = Sprite.Create(aTexture2D, new Rect(0.0f, 0.0f, aTexture2D.width, aTexture2D.height), new Vector2(0.5f, 0.5f));
                    callbackLoadFinished(sp);
                }
            }
        );
    }

    // 衣装サムネスプライト取得
    public static void LoadCostumeThumbnailSprite(string chara_id, string costume_id, System.Action<Sprite> callbackLoadFinished){
        
        // Paths are built from costume_id alone. For example, "c123" gives character/c123.bytes
        // with .../character/c123/thumbnail/c123.png, while an id containing "cos" uses the
        // costume/ folders.
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>(CharacterAssetBundleFullPath(costume_id), 
                                                          CharacterFileNameFullPath(costume_id, "/thumbnail/", costume_id, ".png"), (Texture2D aTexture2D) => {
            if(null != callbackLoadFinished) {
                var sp = Sprite.Create(aTexture2D, new Rect(0.0f, 0.0f, aTexture2D.width, aTexture2D.height), new Vector2(0.5f, 0.5f));
                callbackLoadFinished(sp);
            }
        });
    }

    //レンディションロード用
    public static void LoadRenditionFieldPrefab(string assetPath, System.Action<GameObject> callbackLoadFinished)
    {
        // Only the third '/'-separated segment of assetPath is used. Fewer than three segments
        // throws; the rest is ignored.
        string[] dirNames = assetPath.Split('/');
        string fileName = dirNames[2];

        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("gacha/field.bytes",
                                                            "Assets/ExternalResources/gacha/field/" + fileName + ".prefab" , (GameObject aGameObject) => {
            if(null != aGameObject) {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(aGameObject);
            }
            callbackLoadFinished?.Invoke(aGameObject);
        });
    }

     //レンディション背景取得
    public static void LoadRenditionFieldImage(string gachaType, string fileName, System.Action<Texture2D> callbackLoadFinished) {
        // gachaType names a subfolder inside the shared gacha field bundle, and fileName selects
        // the png within it.
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>("gacha/field.bytes", "Assets/ExternalResources/gacha/field/" + gachaType + "/" + fileName + ".png", (Texture2D aTexture2D) => {
                        callbackLoadFinished?.Invoke(aTexture2D);
                    }
                    );
    }

    //レンディションロード　GachaTornado(レンディション専門)
    public static void LoadGachaTornado(RarityType rarityType, System.Action<GameObject> callbackLoadFinished) {
        //ガチャの希少度は最大UR想定しているので、決めうちでOK
        //NとRで使用するエフェクトは同じ物を使うので統合する
        string type;
        // N and R share the "NR" effect, and any rarity not listed also falls back to "NR", so an
        // unknown rarity still loads mahojin_Tornado_NR.prefab.
        switch (rarityType) {
            case RarityType.N:
            case RarityType.R:
                type = "NR";
                break;
            case RarityType.SR:
                type = "SR";
                break;
            case RarityType.UR:
                type = "UR";
                break;
            default:
                type = "NR";
                break;
        }

        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("gacha/field.bytes", "Assets/ExternalResources/gacha/field/effect/mahojin_Tornado_" + type + ".prefab", (GameObject particlePrefab) => {
            if(null != particlePrefab) {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(particlePrefab);
            }
            callbackLoadFinished?.Invoke(particlePrefab);
        });
    }

        //レンディションカットインパーティクル
    public static void LoadGachaScatterCherryBlossom( System.Action<GameObject> callbackLoadFinished) {
        // Takes no parameters; always the same fixed prefab from the shared gacha field bundle.
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("gacha/field.bytes",
                "Assets/ExternalResources/gacha/field/effect/sakura.prefab", (GameObject particlePrefab) => {
            if(null != particlePrefab) {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(particlePrefab);
            }
            callbackLoadFinished?.Invoke(particlePrefab);
        });
       
    }

    //レンディションの扉のスパインオブジェクト取得(レンディション専門)
    public static void LoadGachaRenditionDoorSpineObject(System.Action<GameObject> callbackLoadFinished) {
        // The door prefab has its own bundle, separate from gacha/field.bytes.
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("gacha/gacha_tobira.bytes",
                "Assets/ExternalResources/gacha/gacha_tobira/GachaTobiraPrefab.prefab", (GameObject spinePrefab) => {
            if(null != spinePrefab) {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(spinePrefab);
            }
            callbackLoadFinished?.Invoke(spinePrefab);
        });
    }

    //レンディションの魔法陣のスパインオブジェクト取得(レンディション専門)
    public static void LoadGachaRenditionMahojinSpineObject(System.Action<GameObject> callbackLoadFinished) {
        // The magic circle prefab likewise has a dedicated bundle and a fixed prefab name.
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("gacha/gacha_mahojin.bytes",
                "Assets/ExternalResources/gacha/gacha_mahojin/GachaMahojinPrefab.prefab", (GameObject spinePrefab) => {
            if(null != spinePrefab) {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(spinePrefab);
            }
            callbackLoadFinished?.Invoke(spinePrefab);
        });
    }

     //レンディションガチャ 木 花獲得用 パーティクル＋色の反映　
    public static void LoadGachaRenditionTreeParticle(RenditionFieldType fieldType, System.Action<GameObject> callbackLoadFinished) {
        string type;
        // COPPER selects CopperParticles. Every other field type, including any added later,
        // selects GoldParticles.
        if (fieldType == RenditionFieldType.COPPER) {
            type = "CopperParticles";
          }
        else {
            type = "GoldParticles";
        }
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("gacha/field.bytes", "Assets/ExternalResources/gacha/field/effect/"+type+".prefab", (GameObject particlePrefab) => {
            if(null != particlePrefab) {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(particlePrefab);
            }
            callbackLoadFinished?.Invoke(particlePrefab);
        });
    }

    // 心装解説開始アニメーションで使用するパーティクルの取得
    public static void LoadAccessoryMovieSakuraParticle(System.Action<GameObject> callbackLoadFinished) {
        // All accessory movie effects below are fixed prefabs read from the single
        // accessory_movie/Effect.bytes bundle.
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("accessory_movie/Effect.bytes", "Assets/ExternalResources/accessory_movie/Effect/GoldParticles.prefab", (GameObject particlePrefab) => {
            if(null != particlePrefab) {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(particlePrefab);
            }
            callbackLoadFinished?.Invoke(particlePrefab);
        });
    }

    // 心装解説開始アニメーションで使用するパーティクルの取得
    public static void LoadAccessoryMovieLightBall(System.Action<GameObject> callbackLoadFinished) {
        // Same shared effect bundle, different fixed prefab.
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("accessory_movie/Effect.bytes", "Assets/ExternalResources/accessory_movie/Effect/lightball.prefab", (GameObject spinePrefab) => {
            if(null != spinePrefab) {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(spinePrefab);
            }
            callbackLoadFinished?.Invoke(spinePrefab);
        });
    }

    // 心装解説開始アニメーションで使用するエフェクトの取得
    public static void LoadAccessoryMoviePowerUp(System.Action<GameObject> callbackLoadFinished) {
        // Same shared effect bundle; only the prefab name differs.
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("accessory_movie/Effect.bytes", "Assets/ExternalResources/accessory_movie/Effect/PowerUp.prefab", (GameObject spinePrefab) => {
            if(null != spinePrefab) {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(spinePrefab);
            }
            callbackLoadFinished?.Invoke(spinePrefab);
        });
    }

    public static void LoadAccessoryMovieFlashEffect(System.Action<GameObject> callbackLoadFinished)
    {
        // Fixed prefab from the shared accessory movie bundle, shader-reset before it is handed
        // on.
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("accessory_movie/Effect.bytes", "Assets/ExternalResources/accessory_movie/Effect/Eff_mahojin_center.prefab", (GameObject spinePrefab) =>
        {
            if(null != spinePrefab)
            {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(spinePrefab);
            }
            callbackLoadFinished?.Invoke(spinePrefab);
        });
    }

    public static void LoadAccessoryMovieFieldEffect(System.Action<GameObject> callbackLoadFinished)
    {
        // Same pattern as the flash effect, with a different fixed prefab.
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("accessory_movie/Effect.bytes", "Assets/ExternalResources/accessory_movie/Effect/Eff_mahojin_center_light.prefab", (GameObject spinePrefab) =>
        {
            if(null != spinePrefab)
            {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(spinePrefab);
            }
            callbackLoadFinished?.Invoke(spinePrefab);
        });
    }

     public static void LoadAccessoryMovieLightRingEffect(System.Action<GameObject> callbackLoadFinished)
    {
        // Same pattern; a null prefab is forwarded without a shader reset.
        SA.m_AssetBundleManager.mfAssetLoadAny<GameObject>("accessory_movie/Effect.bytes", "Assets/ExternalResources/accessory_movie/Effect/LightRing.prefab", (GameObject spinePrefab) =>
        {
            if(null != spinePrefab)
            {
                // ロードした直後にシェーダを再設定
                mfReSetSpineShader(spinePrefab);
            }
            callbackLoadFinished?.Invoke(spinePrefab);
        });
    }

#endregion

    // ナビメッシュを有するシーン

    //共通のナビメッシュを用いたシーンロード
    public static void LoadNavMeshScene(string assetPath, System.Action<string> callbackLoadFinished) {
        // Only the file name without extension is kept. For example, "a/b/scene1.unity" gives
        // battle_navmesh/scene1.bytes. The callback receives the scene name reported by
        // mfAssetLoadScene.
        string sceneName = System.IO.Path.GetFileNameWithoutExtension(assetPath);
        SA.m_AssetBundleManager.mfAssetLoadScene("battle_navmesh/" + sceneName + ".bytes", (_sceneName) =>
        {
            callbackLoadFinished?.Invoke(_sceneName);
        });
    }

    /*
        チュートリアル関連の処理
    */
    public static void LoadTutorialImage(string imageName, System.Action<Sprite> callbackLoadFinished) {
        // Each tutorial image has its own bundle. The callback is invoked without a null check, so
        // it must be supplied.
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>("tutorial/" + imageName + ".bytes",
                                                           "Assets/ExternalResources/tutorial/" + imageName + ".png", (Texture2D aTexture2D) => {
            var sprite = Sprite.Create(aTexture2D, new Rect(0.0f, 0.0f, aTexture2D.width, aTexture2D.height), new Vector2(0.5f, 0.5f));
            callbackLoadFinished(sprite);
        });
    }

#region 報酬アイコン

    /// <summary>
    /// 報酬アイコン画像のスプライトロード
    /// </summary>
    /// <param name="award_id">報酬ID</param>
    /// <param name="callbackLoadFinished">取得した画像を利用する処理</param>
    public static void LoadAwardIconImage(string award_id, System.Action<Sprite, string> callbackLoadFinished) {
        // The award's category picks both the bundle and the folder. Category 1 with rarity 2, for
        // example, reads award_icon/enemy.bytes at
        // Assets/ExternalResources/Award_Icon/enemy/silver/icon/award_enemy_silver.png. The
        // callback also receives award_id so results can be matched.
        var award = award_mast_proxy.Get_award_mast_VO_From_Id(award_id);
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>("award_icon/" + m_AwardCategories[award.award_category] + ".bytes",
                                                           AwardIconFullPath(award, "award_{0}_{1}", "icon"), aTexture2D =>
                                                           {
                                                               if(null != callbackLoadFinished)
                                                                {
                                                                    var sprite = Sprite.Create(aTexture2D, new Rect(0f, 0f, aTexture2D.width, aTexture2D.height), new Vector2(0.5f, 0.5f));
                                                                    callbackLoadFinished(sprite, award_id);
                                                                }
                                                           });
    }

    /// <summary>
    /// 報酬アイコン画像のスプライトロード
    /// </summary>
    /// <param name="award_id">報酬ID</param>
    /// <param name="callbackLoadFinished">取得した画像を利用する処理</param>
    public static void LoadAwardMiniIconImage(string award_id, System.Action<Sprite> callbackLoadFinished) {
        var award = award_mast_proxy.Get_award_mast_VO_From_Id(award_id);
        // Same bundle as the full icon, but from the mini_icon folder with an "award_small_" name,
        // such as award_small_enemy_silver.png.
        SA.m_AssetBundleManager.mfAssetLoadAny<Texture2D>("award_icon/" + m_AwardCategories[award.award_category] + ".bytes",
                                                           AwardIconFullPath(award, "award_small_{0}_{1}", "mini_icon"), (Texture2D aTexture2D) => {
            if(null != callbackLoadFinished) {
                var sprite = Sprite.Create(aTexture2D, new Rect(0.0f, 0.0f, aTexture2D.width, aTexture2D.height), new Vector2(0.5f, 0.5f));
                callbackLoadFinished(sprite);
            }
        });
    }

    /// <summary>
    /// 報酬アイコンのAssetBundle内パス生成
    /// </summary>
    /// <param name="award">対象の報酬情報</param>
    /// <param name="awardIconName">アイコンの名称フォーマット</param>
    /// <param name="iconDirectoryName">アイコンの置き場ディレクトリ名</param>
    /// <returns>指定報酬のアイコンAssetBundle内パス</returns>
    private static string AwardIconFullPath(award_mast_VO award, string awardIconName, string iconDirectoryName)
    {
        // Each index is checked against its table length before lookup. An index past the end
        // leaves its name empty, which makes the method return string.Empty instead of a path.
        string category_name = string.Empty;
        string rarity_name = string.Empty;
        
        if(award.award_category < m_AwardCategories.Length)
        { 
            category_name = m_AwardCategories[award.award_category]; 
        }
        if(award.rarity < m_AwardRarities.Length) 
        { 
            rarity_name = m_AwardRarities[award.rarity]; 
        }
            
        if(StringExtension.IsNullOrNullStringOrEmpty(category_name) || StringExtension.IsNullOrNullStringOrEmpty(rarity_name))
        { return string.Empty; }

        // The pattern receives the category as {0} and the rarity as {1}, so "award_{0}_{1}" with
        // chara and gold gives award_chara_gold.
        awardIconName = string.Format(awardIconName, category_name, rarity_name);
        return "Assets/ExternalResources/Award_Icon/" + category_name + "/" + rarity_name + "/" + iconDirectoryName + "/" + awardIconName + ".png";
    }

#endregion

    #region Character 共通化
    
    /// <summary>
    /// キャラ衣装アセットバンドルパスの生成
    /// </summary>
    /// <param name="chara_id">キャラ衣装ID</param>
    /// <param name="initPath">接頭辞</param>
    /// <param name="extension">拡張子</param>
    /// <returns>キャラ衣装情報のアセットバンドルパス</returns>    
    private static string CharacterAssetBundleFullPath(string chara_id, string initPath = CHARACTER_ASSET_BUNDLE_PATH, string extension = ".bytes")
    {
        // Builds prefix, id and extension. For example, "c123" gives character/c123.bytes and
        // "c123cos1" gives costume/c123cos1.bytes. With the face image prefix, a non-costume id
        // gives character_image/c123.bytes.
        StringBuilder sb = new StringBuilder();
        sb.Append(CharaOrCosFilePath(chara_id, initPath));
        sb.Append(chara_id);
        sb.Append(extension);
        return sb.ToString();
    }

    /// <summary>
    /// キャラ衣装ファイルパスの生成
    /// </summary>
    /// <param name="chara_id">キャラ衣装ID</param>
    /// <param name="directoryName">ディレクトリ名</param>
    /// <param name="fileName">ファイル名</param>
    /// <param name="extension">拡張子</param>
    /// <param name="initPath">接頭辞</param>
    /// <returns>キャラ衣装情報のファイルパス</returns>    
    private static string CharacterFileNameFullPath(string chara_id, string directoryName, string fileName, string extension, string initPath = CHARACTER_FILE_NAME_PATH)
    {
        // directoryName must carry its own slashes, such as "/Bustup/", because the parts are
        // joined with nothing in between. For example, "c123" gives
        // Assets/ExternalResources/character/c123/Bustup/c123.png.
        StringBuilder sb = new StringBuilder();
        sb.Append(CharaOrCosFilePath(chara_id, initPath));
        sb.Append(chara_id);
        sb.Append(directoryName);
        sb.Append(fileName);
        sb.Append(extension);
        return sb.ToString();
    }

    /// <summary>
    /// キャラクターか衣装かにより、パスを変える処理
    /// </summary>
    /// <param name="chara_id">対象のパスに当たるキャラクターIDか衣装ID</param>
    /// <param name="path">元のパス(キャラクター想定)</param>
    /// <returns>キャラクターの場合は元パス、衣装の場合はキャラクターの時と異なるパスを返す</returns>
    private static string CharaOrCosFilePath(string chara_id, string path)
    {
        // 衣装IDにはcosという文字列が入るという規約なのでこうしてる。
        if(!chara_id.Contains("cos")) 
        {
            // An id without "cos" keeps whatever prefix was passed, character or face image alike.
            return path;
        }

        // 初期値(CHARACTER_ASSET_BUNDLE_PATHとCHARACTER_FACE_IMAGE_ASSET_BUNDLE_PATH)
        if(path == CHARACTER_ASSET_BUNDLE_PATH || path == CHARACTER_FACE_IMAGE_ASSET_BUNDLE_PATH) {
            // Both character bundle prefixes map to the single costume bundle prefix, so a
            // costume's face image and other assets share costume/. Any other prefix passed in
            // comes back unchanged, even for a costume id.
            path = COSTUME_ASSET_BUNDLE_PATH;
        }
        // 初期値(CHARACTER_FILE_NAME_PATHとCHARACTER_FACE_IMAGE_FILE_NAME_PATH)
        else if(path == CHARACTER_FILE_NAME_PATH || path == CHARACTER_FACE_IMAGE_FILE_NAME_PATH){
            // Both character file prefixes likewise map to the one costume file root.
            path = COSTUME_FILE_NAME_PATH;
        }
        
        return path;
    }
    #endregion

    /*
        シェーダ配列
    */
    private static string[] _sShaders = new string[] {
        // unity付属シェーダ
        "Unlit/Transparent",
        "Unlit/Texture",
        "Sprites/Default",
        "Particles/Additive",
        "Particles/Additive (Soft)",
        "Particles/Alpha Blended",
        "Particles/Multiply",
        "Particles/Multiply (Double)",
        "Particles/Alpha Blended Premultiply",
        "Particles/VertexLit Blended",
        "Mobile/Particles/Additive",
        "Mobile/Particles/Alpha Blended",
        // 外部配布によるシェーダ
        "Spine/Bones",
        "Spine/HiddenPass",
        "Spine/Skeleton",
        "Spine/Skeleton Lit",
        "Spine/SkeletonGhost",
        "KENDAMA/FieldBg(Normal Z Off)",
        "KENDAMA/FieldFront01(Alpha Z Off)",
        "KENDAMA/FieldGround(Z On)",
        "KENDAMA/FieldGroundAlpha(Z On)",
        "KENDAMA/FieldLayer01(Alpha Z Off)",
        "KENDAMA/FieldLayerBG(Alpha Z Off)",
        "KENDAMA/FieldShadow(Alpha Z Off)",
        "KENDAMA/GroundSpineSkeleton(Z Off)",
        "KENDAMA/Particles-Nega",
        "KENDAMA/Particles-Sub",
        "KENDAMA/UI-BlackAndWhite",
        "KENDAMA/UI-Monochrome",
        "KENDAMA/UI-Font Additive",
    };

    /// <summary>
    /// Indexed by award_category, so 0 to 3 give chara, enemy, quest and special. Each name is used
    /// both as the bundle name and as the folder name.
    /// </summary>
    private static string[] m_AwardCategories = { "chara", "enemy", "quest", "special" };
    /// <summary>
    /// Indexed by award rarity, so 0 to 3 give platinum, gold, silver and bronze, used as a folder
    /// name and inside the icon file name.
    /// </summary>
    private static string[] m_AwardRarities = { "platinum", "gold", "silver", "bronze" };
}
