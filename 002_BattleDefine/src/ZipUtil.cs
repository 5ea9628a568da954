/*
 * Packs a list of files into an uncompressed ZIP archive with Ionic.Zip, keeping their folders
 * relative to sourcePath. It also extracts an archive into a folder and reports the outcome as an
 * eResponse code. Extract first reads the archive and returns NG_READ if that fails. Otherwise it
 * extracts with overwrite and maps each exception type to its own code, logging the message
 * through BaseDebug. Compress has no catch, so its exceptions reach the caller.
 */
using UnityEngine;
using System;
using Ionic.Zip;
using System.IO;

///+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
/// ZIP圧縮／伸長機能
///+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
public static class ZipUtil
{
    /** 伸長用の処理結果 */
    public enum eResponse {
        OK,
        NG_READ,
        NG_UNPACK,
        NG_ACCESS,
        NG_OTHER
    }


    //-----------------------------------------------------------------------------------
    /**
     * @brief ZIP圧縮
     */
    //-----------------------------------------------------------------------------------
	public static void Compress(string sourcePath, string[] sourceFiles, string destinationPath)
	{
		// pos is where each file's relative path begins. For example, "C:/data" (7 chars) gives 8,
		// and "C:/data/" also gives 8. So "C:/data/sub/a.txt" becomes "sub/a.txt".
		int pos = sourcePath.Length + ( sourcePath.EndsWith( @"\" ) || sourcePath.EndsWith( "/" ) ? 0 : 1 );

		using( ZipFile zip = new ZipFile() )
		{
            // 圧縮しない設定
            zip.CompressionLevel = Ionic.Zlib.CompressionLevel.None;

            for ( int i = 0; i < sourceFiles.Length; i++)
			{
				string srcName = sourceFiles[i];

				// This assumes every source file starts with sourcePath. "sub/a.txt" goes into
				// archive folder "sub", and a file directly under sourcePath goes to the archive
				// root.
				string dirName = System.IO.Path.GetDirectoryName( srcName.Substring( pos ) );
				zip.AddFile( sourceFiles[i], dirName );
			}

			zip.Save( destinationPath );
		}
    }



    //-----------------------------------------------------------------------------------
    /**
     * @brief ZIP伸長
     */
    //-----------------------------------------------------------------------------------
    public static eResponse Extract(string sourcePath, string destinationPath)
	{
        ZipFile readZip = null;

        bool error = false;
        try 
        //ZIP展開
        {
            readZip = ZipFile.Read(sourcePath);
        }
        catch (ZipException e1)
        {
            (new BaseDebug()).Log(e1.Message);
            error = true;
        }
        catch (Exception e2)
        {
            (new BaseDebug()).Log(e2.Message);
            error = true;
        }

        /// ERROR
        if (error || readZip == null)
        {
            if (readZip != null)
            {
                readZip = null;
            }

            return eResponse.NG_READ;
        }

        eResponse response = eResponse.OK;
        try
        {
            // Existing files at the destination are replaced rather than raising an error.
            readZip.ExtractAll(destinationPath, ExtractExistingFileAction.OverwriteSilently);
        }
        catch (ZipException e)
        {
            (new BaseDebug()).Log(e.Message);
            response = eResponse.NG_UNPACK;
        }
        catch (UnauthorizedAccessException ex)
        {
            //既に展開先に同名ファイルが存在する場合
            //アクセス例外が発生するので、このケースは回避するためのエラー扱いにする
            (new BaseDebug()).Log(ex.Message);

            response = eResponse.NG_ACCESS;
        }
        catch (Exception e)
        {
            (new BaseDebug()).Log(e.ToString());
            response = eResponse.NG_OTHER;
        }

        //リーク防止
        if (readZip != null)
        {
            // Only a successfully read archive reaches this point. The read-failure path returned
            // before any ZipFile existed.
            readZip.Dispose();
            readZip = null;
        }

        return response;
    }
}
