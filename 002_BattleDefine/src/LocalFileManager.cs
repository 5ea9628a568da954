/*
 * Static helpers that read, write and delete files and directories under Unity's persistent data
 * folder, with every name taken relative to that folder through getFilePath. The synchronous text
 * calls finish before returning. The async writers and readers open a FileStream in asynchronous
 * mode and report through a callback once the stream has finished. Async text reads gather the
 * file in fixed-size chunks through a per-call state object, while the asset loaders share one
 * static buffer. The JSON helpers join a storage directory and a file name into a ".json" path and
 * convert with JsonUtility.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

public class LocalFileManager
{

    // ■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
    //   変数宣言
    // ■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
    // ストリームバッファ読み込みサイズ
    private const int STREAM_BUFF_SIZE = 4096;

    // ストリーム型
    private static byte[] m_streamByte = new Byte[STREAM_BUFF_SIZE];

    // テキスト読み込みバッファー
    static string m_readText = string.Empty;


    // ■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
    //   メソッド
    // ■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■

    public static string basePath
    {
        get
        {
            // Every other path in this class is built by appending to this value, so the name
            // "save/user.json" resolves to persistentDataPath + "/save/user.json".
            string path = Application.persistentDataPath + "/";

            return path;
        }
    }


    /// <summary>
    /// 指定ファイルの絶対パスを取得
    /// </summary>
    /// <param name="fileName"> ファイルのパス</param>
    /// <returns> 絶対パス</returns>
    public static String getFilePath(String fileName)
    {
        return basePath + fileName;
    }

    /// <summary>
    /// 指定したファイルが存在するかどうか
    /// </summary>
    /// <param name="fileName"> ファイルのパス</param>
    /// <returns> true ： 存在する， false　存在しない</returns>
    public static bool Exists(string fileName)
    {
        return File.Exists(getFilePath(fileName));
    }

    /// <summary>
    /// 指定ファイル削除
    /// </summary>
    /// <param name="fileName"> ファイルのパス</param>
    public static void Delete(string fileName)
    {

        // A missing file is a silent no-op, but an exception from File.Delete on an existing file
        // still reaches the caller, unlike in DeletePath.
        if (!Exists(fileName))
        {
            return;
        }

        File.Delete(getFilePath(fileName));
    }

    /// <summary>
    /// 指定ファイル削除
    /// </summary>
    /// <param name="fileName"> ファイルのパス</param>
    public static void DeletePath(string path, string fileName)
    {
        // path is resolved under the base folder and fileName is joined with a slash, so ("cache",
        // "a.png") targets persistentDataPath/cache/a.png.
        string basePath = getFilePath(path);
        string filePath = basePath + "/" + fileName;
        if (!File.Exists(filePath))
        {
            return;
        }

        // Any failure to delete is logged and swallowed, so the caller cannot tell a failed delete
        // from a successful one.
        try
        {
            File.Delete(filePath);
        }
        catch
        {
            new BaseDebug().Log("File Delete Error -> Pass:" + filePath);

        }
    }

    /// <summary>
    /// Check If. Directory Exists.
    /// </summary>
    /// <param name="sDirectoryName"></param>
    /// <returns>true ： 存在する， false　存在しない</returns>
    public static bool DirectoryExists(string sDirectoryName)
    {
        return Directory.Exists(getFilePath(sDirectoryName));
    }

    /// <summary>
    /// Directory Maker.
    /// </summary>
    /// <param name="sDirectoryName"></param>
    public static void DirectoryMake(string sDirectoryName)
    {
        // CreateDirectory also creates any missing parent folders and does nothing when the folder
        // already exists.
        Directory.CreateDirectory(getFilePath(sDirectoryName));
    }

    /// <summary>
    /// Delete Directory.
    /// </summary>
    /// <param name="sDirectoryName"></param>
    public static void DirectoryDelete(string sDirectoryName)
    {

        // When the folder does not exist the call does nothing.
        if (DirectoryExists(sDirectoryName))
        {
            // 削除対象のディレクトリの情報を取得
            DirectoryInfo di = new DirectoryInfo(getFilePath(sDirectoryName));

            // 再帰的に削除できるように属性を全て削除
            DirectoryAttributeClear(di);

            //もしサブディレクトリが存在すれば削除
            DirectoryInfo[] diArray = di.GetDirectories("*", SearchOption.TopDirectoryOnly);
            // Each top-level subfolder is deleted recursively before di.Delete(true) removes the
            // folder and its remaining files.
            for (int i = 0; i < diArray.Length; ++i)
            {
                diArray[i].Delete(true);
            }

            // ディレクトリを削除
            di.Delete(true);
            return;
        }
    }

    /// <summary>
    /// Directory Attribute Clear.
    /// </summary>
    /// <param name="dirInfo">   </param>
    private static void DirectoryAttributeClear( DirectoryInfo dirInfo )
    {
        // ディレクトリのReadOnly属性を削除
        if ((dirInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
        {
            // Assigning Normal replaces every attribute of the folder, not only ReadOnly, because
            // a recursive Delete can fail on read-only entries.
            dirInfo.Attributes = FileAttributes.Normal;
        }


        // ディレクトリにあるファイルのReadOnly属性を削除
        FileInfo[] files = dirInfo.GetFiles();
        for (int i = 0; i < files.Length; ++i)
        {
            FileInfo file = files[i];
            if ((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                file.Attributes = FileAttributes.Normal;
            }
        }

        // 下位のディレクトリからReadOnly属性を削除
        DirectoryInfo[] dis = dirInfo.GetDirectories();
        // The recursion walks the whole tree depth-first, so every nested folder and file is
        // writable before DirectoryDelete makes its Delete calls.
        for (int i = 0; i < dis.Length; ++i)
        {
            // ディレクトリにある全サブディレクトリに対して同じ処理
            DirectoryAttributeClear(dis[i]);
        }
    }

    /// <summary>
    /// To Write Text. ( Sync. )
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="text">    </param>
    public static void WriteText(string fileName, string text)
    {
        // CreateText overwrites any existing file and writes the text as UTF-8.
        StreamWriter sw = File.CreateText(getFilePath(fileName));
        sw.Write(text);
        sw.Close();
    }

    /// <summary>
    /// To Write Text. ( Async. )
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="text">    </param>
    public static void WriteTextAsync( string fileName , string text , Action callback)
    {
        // The text is encoded to UTF-8 bytes up front and written by the same routine as
        // WriteByteAsync, so the callback fires only after the whole byte array has reached the
        // file.
        WriteByteAsyncSafeMultiple(fileName, Encoding.UTF8.GetBytes(text), callback);
    }

    //同じファイルに対して同時に複数の端末から保存しようとするとアプリが強制終了してしまう頻度が高いので、Safe版を使用する
    public static void WriteByteAsyncSafeMultiple(string fileName, byte[] bytes, Action callback)
    {

        // FileMode.Create creates or truncates the file, FileShare.Write lets other writers open
        // it at the same time, and the final true puts the stream in asynchronous mode with a
        // 4096-byte buffer.
        FileStream file = new FileStream(getFilePath(fileName),
             FileMode.Create, FileAccess.Write, FileShare.Write,
             STREAM_BUFF_SIZE, true);

        // The lambda captures the stream, so it can end the write and close the file before
        // calling callback. The callback therefore runs from the write's completion rather than on
        // the caller's stack.
        file.BeginWrite(bytes, 0, bytes.Length, new AsyncCallback((result) =>
        {
            file.EndWrite(result);
            file.Close();
            callback();
        }), file);

    }

    /// <summary>
    /// To Write Byte. ( Async. )
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="text">    </param>
    public static void WriteByteAsync( string fileName , byte[] bytes , Action callback)
    {
        WriteByteAsyncSafeMultiple(fileName, bytes, callback);
    }

    /// <summary>
    /// Read from Text file. ( Sync. )
    /// </summary>
    /// <returns>  Return read text value. </returns>
    public static string ReadText(string fileName)
    {
        // A missing file yields an empty string, which the caller cannot tell apart from an empty
        // file.
        if (!Exists(fileName))
        {
            return string.Empty;
        }

        StreamReader sr = File.OpenText(getFilePath(fileName));
        string text = sr.ReadToEnd();
        sr.Close();

        return text;
    }

    /// <summary>
    /// To Read Text. ( Async. )
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="callback"＞ Return value on "string" type.
    public static void ReadTextAsync( string fileName , Action<string> callback)
    {
        // A missing file reports an empty string through the callback at once, before the method
        // returns.
        if (!Exists(fileName))
        {
            callback(string.Empty);
            return;
        }

        // Each call gets its own state object holding the stream, chunk buffer, decoder and
        // growing text, so concurrent reads of different files share no buffers.
        ReadTextState state = new ReadTextState();
        state.callback = callback;

        FileStream file = new FileStream(getFilePath(fileName),
             FileMode.Open, FileAccess.Read, FileShare.Read,
             STREAM_BUFF_SIZE, true);
        state.file = file;
        // Starts the first chunk read, and ReadTextCallback chains further reads until the stream
        // is exhausted.
        file.BeginRead(state.buffer, 0, state.buffer.Length, new AsyncCallback(ReadTextCallback), state);
    }

    /// <summary>
    /// Read text callback.
    /// </summary>
    /// <param name="result"></param>
    private static void ReadTextCallback(IAsyncResult result)
    {
        ReadTextState state = (ReadTextState)result.AsyncState;
        FileStream file = state.file;
        // EndRead returns the number of bytes placed in the buffer, and zero marks the end of the
        // file. For a 10000-byte file the reads return 4096, 4096, 1808 and then 0.
        int readSize = file.EndRead(result);
        if (readSize > 0)
        {
            // Copies only the filled part of the chunk buffer, since the next BeginRead reuses
            // state.buffer.
            byte[] readBytes = new Byte[readSize];
            for (int i = 0; i < readSize; i++)
            {
                readBytes[i] = state.buffer[i];
            }

            // The Decoder holds on to a UTF-8 sequence split across a chunk boundary and completes
            // it with the next chunk, so multibyte characters survive the 4096-byte chunking.
            char[] readChars = new char[state.decoder.GetCharCount(readBytes, 0, readSize)];
            state.decoder.GetChars(readBytes, 0, readSize, readChars, 0);
            state.text.Append(readChars);
            // Requests the next chunk into the same buffer with the same state, so the reads stay
            // sequential.
            file.BeginRead(state.buffer, 0, state.buffer.Length, new AsyncCallback(ReadTextCallback), state);
        }
        else
        {
            // At the end of the file the stream is closed before the callback receives the whole
            // text.
            file.Close();
            state.callback(state.text.ToString());
        }
    }

    /// <summary>
    /// Per-call state for ReadTextAsync, passed as the AsyncState of every BeginRead in the chain.
    /// </summary>
    private class ReadTextState
    {
        public FileStream file;
        public byte[] buffer = new byte[STREAM_BUFF_SIZE];
        public Decoder decoder = Encoding.UTF8.GetDecoder();
        public StringBuilder text = new StringBuilder();
        public Action<string> callback;
    }


    /// <summary>
    /// To Read Asset game object. ( Async. )
    /// </summary>
    /// <param name="sAssetName"></param>
    /// <param name="callbackLoadFinished"＞ Return value on "GameObject" type. 
    public static void mfLoadAssetGameObject(string sAssetName, Action<GameObject> callbackLoadFinished)
    {
        // A missing asset reports null through the callback.
        if (!Exists(sAssetName))
        {
            callbackLoadFinished(null);
            return;
        }

        m_readText = string.Empty;

        m_streamByte.Initialize();

        FileStream file = new FileStream(getFilePath(sAssetName),
                FileMode.Open, FileAccess.Read, FileShare.Read,
                STREAM_BUFF_SIZE, true);

        file.BeginRead(m_streamByte, 0, m_streamByte.Length, (result) =>
        {
            
            FileStream _file = (FileStream)result.AsyncState;


            BinaryFormatter Formatter = new BinaryFormatter();


            GameObject gObj = (GameObject)Formatter.Deserialize(_file);



            _file.Close();

            if (callbackLoadFinished != null)
            {
                callbackLoadFinished(gObj);
            }

        }, file);

    }

    /// <summary>
    /// To Read Asset Texture2D. ( Async. )
    /// </summary>
    /// <param name="sAssetName"></param>
    /// <param name="callbackLoadFinished"＞ Return value on "Texture2D" type.
    public static void mfLoadAssetTexture2D(string sAssetName, Action<Texture2D> callbackLoadFinished)
    {
        // A missing asset reports null through the callback.
        if (!Exists(sAssetName))
        {
            callbackLoadFinished(null);
            return;
        }

        m_readText = string.Empty;

        m_streamByte.Initialize();

        FileStream file = new FileStream(getFilePath(sAssetName),
                FileMode.Open, FileAccess.Read, FileShare.Read,
                STREAM_BUFF_SIZE, true);

        file.BeginRead(m_streamByte, 0, m_streamByte.Length, (result) =>
        {

            FileStream _file = (FileStream)result.AsyncState;
            _file.EndRead(result);
            // After the first read completes, the stream is rewound and read whole, so the initial
            // read into the shared buffer only starts the async step and its bytes are not used.
            _file.Position = 0;
            BinaryReader binReader = new BinaryReader(_file);

            byte[] texByte = binReader.ReadBytes((int)binReader.BaseStream.Length);
            _file.Close();
            binReader.Close();

            // LoadImage decodes PNG or JPG bytes and resizes the texture to fit the image, so the
            // 0 by 0 size given here is replaced.
            Texture2D tex2d = new Texture2D(0, 0);
            tex2d.LoadImage(texByte);

            if (callbackLoadFinished != null)
            {
                callbackLoadFinished(tex2d);
            }

        }, file);
    }

    public static void mfAssetLoadAny<T>(string sAssetName, Action<T> callbackLoadFinished ) where T : class
    {
    }

    public static void WriteToJson<T>( T data , string storagePath , string fileName ) where T : class
    {

        // storagePath is resolved under the base folder and created if missing, so ("save",
        // "user") writes persistentDataPath/save/user.json.
        string path = LocalFileManager.getFilePath(storagePath);

        string path2 = path + "/" + fileName + ".json";

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        // true asks JsonUtility for indented output, and only fields JsonUtility can serialize end
        // up in the file.
        string json = UnityEngine.JsonUtility.ToJson(data, true);

        // WriteAllText replaces any existing file with the same name.
        File.WriteAllText(path2, json, Encoding.UTF8);
    }

    public static T LoadFromJson<T>( string storagePath , string fileName ) where T : class
    {
        try
        {
            // The path is built the same way as in WriteToJson, so the same storagePath and
            // fileName pair reads back what was written.
            string path = storagePath + "/" + fileName + ".json";
            string fullPath = LocalFileManager.getFilePath(path);

            string strJson = File.ReadAllText(fullPath, Encoding.UTF8);

            return UnityEngine.JsonUtility.FromJson<T>(strJson);
        }
        catch (FileNotFoundException e)
        {
            // A missing file gives null after logging. A missing directory raises
            // DirectoryNotFoundException, which is not a FileNotFoundException and so lands in the
            // general catch below.
            new BaseDebug().Log("File not Found" + e);
            return null;
        }
        catch
        {
            // Every other failure, including malformed JSON, also returns null, so callers must
            // check the result for null.
            new BaseDebug().LogWarning("UnKnown Error WAINING!");
            return null;
        }
    }
}
