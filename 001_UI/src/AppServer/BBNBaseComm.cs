/*
 * A persistent MonoBehaviour singleton that hosts coroutines for non-MonoBehaviour code: the
 * request methods start Exec through instance.StartCoroutine. It also holds hook delegates; Exec
 * calls onStarted before each request unless told not to show a dialog. GetTexture downloads an
 * image and can serve or store the raw bytes in a file under the temporary cache path, keyed by
 * the URL's hash code. Results always come back through a callback, with null on failure.
 */
using System;
using System.Linq;//冗長な記述をGetMembersで使用
using System.Collections.Generic;//Public抜きの初回呼び出し用使用
using System.Reflection;//メンバ名参照
using System.Collections;
using File = System.IO.File;
using Directory = System.IO.Directory;
using System.Net.NetworkInformation;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AppServer
{
    public class BBNBaseComm : MonoBehaviour
    {
    	/// <summary>
    	/// Assigned only by the instance getter; OnDestroy clears it again.
    	/// </summary>
    	private static BBNBaseComm s_Instance;

        //  通信関数に組み込むと切断や再通信すべて通ることになる。
        //  それでは意味が無いので、外側に出します。
        //  delegateの部分と呼び出し部分はそのまま残しておきますが、
        //  使わなくなるかもしれません。
    	public delegate void 	OnStarted();

    	public delegate void 	OnCompleted();

    	public delegate void 	OnError(int p_nErrorCode, string p_ErrorMessage, Action<bool> p_Callback);

    	public delegate void 	OnNeedVersionUp();

        /// <summary>
        /// Creates the object on first access. AddComponent runs Awake before returning, while
        /// s_Instance is still null, so the new object is kept across scene loads.
        /// </summary>
        public static BBNBaseComm instance
        {
            get
            {
                if (s_Instance == null)
                {
                    GameObject wGameObject = new GameObject("BBNBaseComm");
                    s_Instance = wGameObject.AddComponent<BBNBaseComm>();
                }
                return s_Instance;
    		}
    	}

    	/// <summary>
    	/// Exec calls this before each request unless p_NoDialog is true.
    	/// </summary>
    	public OnStarted				onStarted;
    	public OnCompleted				onCompleted;
    	public OnError					onError;
    	public OnNeedVersionUp			onNeedVersionUp;

    	/// <summary>
    	/// Awake never assigns s_Instance. It only removes a second copy once an instance exists,
    	/// and marks any other copy to survive scene changes.
    	/// </summary>
    	private void Awake()
    	{
    		// シングルトン
    		if (s_Instance != null && s_Instance != this)
            {
    			Destroy (gameObject);
    		} else
            {
    			DontDestroyOnLoad (gameObject);
    		}
    	}

    	private void OnDestroy()
    	{
    		// Clearing the field lets the next access to instance create a fresh object instead of
    		// returning a destroyed one.
    		if (s_Instance == this)
            {
    			s_Instance = null;
    		}
    	}

    	void Start()
    	{
    	}

    	void Update()
    	{
    	}

    	/// <summary>
    	/// The callback runs from the coroutine and gets null when the download or decoding fails.
    	/// </summary>
    	public void GetTexture(string p_Url , bool p_bUseCache , Action<Texture2D> p_Callback)
        {
    		StartCoroutine(GetTexture_Exec(p_Url,p_bUseCache,p_Callback));
    	}

    	private IEnumerator GetTexture_Exec(string p_Url , bool p_bUseCache , Action<Texture2D> p_Callback)
        {
    		string	a_FullUrl = p_Url;

    		// キャシュチェック
    		if (p_bUseCache)
            {
    			// When the cached bytes decode, the callback gets that texture and the network is
    			// never used. A missing file returns null and falls through to the download.
    			var wCachedData = LoadFromCache(a_FullUrl);
    			if (wCachedData != null)
                {
    				Texture2D wTexture = new Texture2D(1, 1);
                    try
                    {
                        wTexture.LoadImage(wCachedData);
                        p_Callback(wTexture);
                        yield break;
                    }catch
                    {
                        Debug.Log("キャッシュ画像読み込みエラー:" + a_FullUrl);
    				}
    			}
    		}

    		// The buffer handler set below replaces the default handler, so the raw bytes stay
    		// available for decoding and caching.
    		UnityWebRequest www = UnityWebRequest.Get(a_FullUrl);
    		www.downloadHandler = new DownloadHandlerBuffer();
            www.chunkedTransfer = false;

    		// 通信開始
    		bool a_bDone = false;
    		AsyncOperation a_AO = www.SendWebRequest();
    		a_AO.completed += (obj) => { a_bDone = true; };

    		while(!a_bDone)
            {
    			yield return null ;
    		}

    		// Only network errors stop here. An HTTP error body still goes to decoding, and if it
    		// fails to decode the callback gets null.
    		if(www.isNetworkError)
            {
    			Debug.Log( www.error ) ;
    			p_Callback(null);
    		}else
            {
    			if(www.downloadHandler != null)
                {
    				try
                    {
    					// The handler is a DownloadHandlerBuffer, so this cast throws and the
    					// catch block below does the decoding.
    					if(((DownloadHandlerTexture)www.downloadHandler).texture != null)
                        {
    						Texture2D wTexture = ((DownloadHandlerTexture)www.downloadHandler).texture;
    						p_Callback(wTexture);
    					}
    				}
                    catch{

    					Texture2D wTexture = new Texture2D(1, 1);
                        try
                        {
                            // LoadImage returns false for bytes it cannot decode. Throwing sends
                            // control to the catch, which reports null.
                            if (!wTexture.LoadImage(www.downloadHandler.data))
                            {
                                throw new Exception();
                            }
                            // Only bytes that decoded successfully are written to the
                            // cache.
                            if (p_bUseCache)
                            {
                                //キャッシュする
                                SaveToCache(a_FullUrl, www.downloadHandler.data);
                            }
                            p_Callback(wTexture);
                        }catch
                        {
                            Debug.Log("画像読み込みエラー:" + a_FullUrl);
                            p_Callback(null);
    					}
    				}
    			}
    		}
    	}

    	/// <summary>
    	/// The name is the cache path string followed by "Image_" and the URL hash, for example
    	/// "&lt;cachePath&gt;Image_12345" for hash 12345.
    	/// </summary>
    	private string CacheFileNameGet(string p_FullUrl)
        {
    		string wCcheDirBase = Application.temporaryCachePath;
    		string wCcheFileName = wCcheDirBase + "Image_" + p_FullUrl.GetHashCode();
    		return wCcheFileName;
    	}

    	/// <summary>
    	/// Any exception, such as a missing file, leaves the result null, which GetTexture treats
    	/// as a cache miss.
    	/// </summary>
    	private byte[] LoadFromCache(string p_FullUrl)
        {
    		byte[] rData = null;
    		string wCcheFileName = CacheFileNameGet(p_FullUrl);
    		try
            {
    			using (var fileStream = new FileStream(wCcheFileName, FileMode.Open, FileAccess.Read)) {
    				using (var reader = new BinaryReader(fileStream)) {
    					rData = reader.ReadBytes((int)fileStream.Length);
    					reader.Close();
    				}
    			}
    		} catch(Exception)
            {
    		}
    		return rData;
    	}

    	/// <summary>
    	/// FileMode.Create overwrites an existing file. Failures are only logged, so the caller
    	/// still receives its texture.
    	/// </summary>
    	private void SaveToCache(string p_FullUrl, byte[] p_Data)
        {
    		string wCcheFileName = CacheFileNameGet(p_FullUrl);
    		try
            {
    			using (var fileStream = new FileStream(wCcheFileName, FileMode.Create, FileAccess.Write)) {
    				using (var word = new BinaryWriter(fileStream)) {
    					word.Write(p_Data);
    					word.Flush();
    					word.Close();
    				}
    			}
    		}catch(Exception ex)
            {
    			Debug.Log(ex.Message);
    		}

    	}
    }
}
