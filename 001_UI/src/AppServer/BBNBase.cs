using System;
using System.Linq;//冗長な記述をGetMembersで使用
using System.Collections.Generic;//Public抜きの初回呼び出し用使用
using System.Reflection;//メンバ名参照
using System.Collections;
using File = System.IO.File;
using Directory = System.IO.Directory;
using System.Text;
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AppServer
{
    //API通信規定
    [Serializable]
    public class BBNBase
    {
    	private string kPOST 		= "POST";
    	private string kGET 		= "GET";
    	private string kPATCH 		= "PATCH";

        public static void Dispose(BBNBase p_Me)
        {

        }

        public virtual string JsonRemoveOptional(string p_JsonString)
    	{
    		return p_JsonString;
    	}

    	// POSTでコールバック付きで通信
    	public void Post<T>(string p_Url, BBNBase p_Model, Action<T> p_CompCallback, Action<long, string> p_ErrCallback , bool p_NoDialog = false) where T : BBMBase
    	{
            JsonSerializerSettings wJsonSettings = new JsonSerializerSettings();
            wJsonSettings.NullValueHandling = NullValueHandling.Ignore;

            string wParams = JsonConvert.SerializeObject(p_Model, wJsonSettings);
    		wParams			= p_Model.JsonRemoveOptional(wParams);

    		BBNBaseComm.instance.StartCoroutine(Exec(p_Url, kPOST, wParams, p_CompCallback, p_ErrCallback , p_NoDialog));
    	}

    	// PATCHでコールバック付きで通信
    	public void Patch<T>(string p_Url, BBNBase p_Model, Action<T> p_CompCallback, Action<long, string> p_ErrCallback , bool p_NoDialog = false) where T : BBMBase
    	{
            JsonSerializerSettings wJsonSettings = new JsonSerializerSettings();
            wJsonSettings.NullValueHandling = NullValueHandling.Ignore;

            string wParams = JsonConvert.SerializeObject(p_Model, wJsonSettings);
    		wParams			= p_Model.JsonRemoveOptional(wParams);

    		BBNBaseComm.instance.StartCoroutine(Exec(p_Url, kPATCH, wParams, p_CompCallback, p_ErrCallback , p_NoDialog));
    	}

    	// GETでコールバック付きで通信
    	public void Get<T>(string p_Url, BBNBase p_Model, Action<T> p_CompCallback, Action<long, string> p_ErrCallback ,bool p_NoDialog = false) where T : BBMBase
    	{
    		string	wParams = null;          

            //----
            //GETパラメータの自動生成
            //----
            string wParamURL = string.Empty;
            Debug.Log("RequestUrl = " + p_Url);

            if(p_Model != null)
            {
                //GetType()を使用してメンバを取得
                Type wModelType = p_Model.GetType();
                MemberInfo[]tempMemberInfo  = wModelType.GetMembers(BindingFlags.Public | BindingFlags.Instance);
                            
                foreach (MemberInfo temptMember in tempMemberInfo)
                {                          
                    if (temptMember.MemberType == MemberTypes.Field)
                    {
                        FieldInfo tempfeildInfo = wModelType.GetField(temptMember.Name);    //メンバ名を文字列化
                        
                        object feildValue = tempfeildInfo.GetValue(p_Model);//メンバの値を更新対象BBModelクラスから取得

                        if (feildValue != null)
                        {
                            if (wParamURL.Length == 0)
                            {
                                wParamURL = "?";
                            }
                            else
                            {
                                wParamURL += "&";
                            }

                            wParamURL += temptMember.Name;
                            wParamURL += "=";
                            wParamURL += feildValue.ToString();
                        }
                    }
                }

                Debug.Log("Params = " + wParamURL);
            }
                

            BBNBaseComm.instance.StartCoroutine(Exec(p_Url + wParamURL, kGET, wParams, p_CompCallback, p_ErrCallback , p_NoDialog));
    	}

        
        // 通信
        //-----------------------------------------------------------------------------------------------------------------
        //        汎用通信関数               添付ファイル取得は想定していません。
        //-----------------------------------------------------------------------------------------------------------------
        public IEnumerator Exec<T>(string p_Url, string p_Method, string p_JsonParam, Action<T> p_CompCallback, Action<long, string> p_ErrCallback , bool p_NoDialog = false) where T : BBMBase
    	{
    		// ダイアログを出しても良い通信ならダイアログを出す
    		if(!p_NoDialog && BBNBaseComm.instance.onStarted != null)
            {
    			BBNBaseComm.instance.onStarted();
    		}

    		string a_FullUrl	= BBCommon.URLBase + p_Url;

    		bool a_bRetry = false;
    		do
            {
    			a_bRetry = false;

    			using (UnityWebRequest www = new UnityWebRequest(a_FullUrl))
    			{
    				www.method = p_Method;

    				www.chunkedTransfer = false;

    				if (!string.IsNullOrEmpty(p_JsonParam))
    				{
    					byte[] a = null;
    					a = System.Text.Encoding.UTF8.GetBytes(p_JsonParam);

    					// POST JSON
    					www.uploadHandler = new UploadHandlerRaw(a);
    				}

    				www.downloadHandler = new DownloadHandlerBuffer();

    				www.SetRequestHeader("Content-Type", "application/json");

    				//リクエスト時のヘッダ情報
    				if (!string.IsNullOrEmpty(BBCommon.user_id))
    				{
    					www.SetRequestHeader("X-SPAPI-User-ID", BBCommon.user_id);
    				}

    				if (!string.IsNullOrEmpty(BBCommon.access_token))
    				{
    					www.SetRequestHeader("X-SPAPI-Access-Token", BBCommon.access_token);
    				}
    				//--------------------------------------------------------------
    				// プラットフォーム情報
    				//--------------------------------------------------------------
    				string platform = string.Empty;
#if UNITY_ANDROID
    				platform = "Android";
#elif UNITY_IPHONE
    				platform = "IOS";
#endif      //プラットフォームiOS,Android追加
    				if (!string.IsNullOrEmpty(platform))
    				{
    					www.SetRequestHeader("X-SPAPI-Platform", platform);
    				}
    				//--------------------------------------------------------------
    				// アプリバージョン情報
    				//--------------------------------------------------------------
    				if (!string.IsNullOrEmpty(BBCommon.app_version))
    				{
    					www.SetRequestHeader("X-SPAPI-APP-Version", BBCommon.app_version);
    				}

    				// 通信開始
    				bool a_bDone = false;
    				AsyncOperation a_AO = www.SendWebRequest();
    				a_AO.completed += (obj) => { a_bDone = true; };

    				do
    				{
    					yield return null;
    				} while (!a_bDone);

    				if (www.isNetworkError || www.isHttpError)
    				{
    					if (p_ErrCallback != null)
    					{
    						p_ErrCallback(www.responseCode,www.error);
    						Dispose(this);
    					}
    				}else
    				{
    					int wResult = 999;

    					try {
    						string wJson = System.Text.Encoding.UTF8.GetString(www.downloadHandler.data).Trim();

    						T rModel = JsonConvert.DeserializeObject<T>(wJson);

    						wResult = rModel.result;

    						if (wResult == 200)
    						{
    							if (p_CompCallback != null)
    							{
    								p_CompCallback(rModel);
    							}
    						}
    					}catch
    					{
    						wResult = 9999;
    					}

    					//resultが200以外
    					if (wResult != 200)
    					{
    						if (p_ErrCallback != null)
    						{
    							p_ErrCallback(wResult, "APIError");
    						}
    					}
    					Dispose(this);
    				}
    			}
    		}while(a_bRetry);
    	}

    	// レスポンスヘッダからステータスコードを取得
    	private int getResponseCode(Dictionary<string, string> p_ResponseHeader)
        {
    		int a_ret = 999;
    		if(p_ResponseHeader == null)
            {
    			Debug.LogError("no response headers.");
    		}else if(!p_ResponseHeader.ContainsKey("STATUS"))
            {
    			Debug.LogError("response headers has no STATUS.");
    		}else
            {
    			// レスポンスヘッダからステータスコードを取得
    			a_ret = parseResponseCode(p_ResponseHeader["STATUS"]);
    		}

    		return a_ret;
    	}
    	// テキスト形式で取得したステータスの解析
    	public int parseResponseCode(string statusLine)
        {
    		int rCode = 0;

    		var words = statusLine.Split(' ');
    		if (words.Length < 3)
            {
    			Debug.LogError("invalid response status: "+ statusLine);
    		}else
            {
    			if (!int.TryParse(words[1], out rCode))
                {
    				Debug.LogError("invalid response code: "+ words[1]);
    			}
    		}

    		return rCode;
    	}

    	void Start()
    	{
    	}

    	void Update()
    	{
    	}
    }
}
