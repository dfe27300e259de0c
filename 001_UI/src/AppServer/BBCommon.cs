/*
 * Keeps the app's session state with the API server in static fields, and persists the access
 * token, UUID and user ID in PlayerPrefs so they survive restarts. Call Initialize first: it loads
 * the persisted values, creates a UUID if none is stored, and reports whether a token already
 * exists. Erase clears the session and its stored keys. The request code reads user_id,
 * access_token, app_version and URLBase from here to build each request. The class also holds date
 * helpers, error-code messages, endpoint paths and the item classes that server responses
 * deserialize into.
 */
using System;
using System.Collections.Generic;//Public抜きの初回呼び出し用使用
using System.Globalization;
using UnityEngine;

namespace AppServer
{
    public class BBCommon
    {    
        /// <summary>
        /// Set by Initialize and cleared by Erase; read through isInitialized.
        /// </summary>
        private static bool s_bInitialized = false;

        // ユーザータイプ
    	private static string	s_UserType;

        // アプリ固有ＩＤ
    	private static string	s_AppFaceTypeID;

        // アクセストークン
        private static string	s_AccessToken  = null;

        //  アプリバージョン
        private static string   s_AppVersion   = null;

        //  UUID
        private static string   s_UUID   = null;

        //  ユーザーID
        private static string   s_UserID = null;

        //事前登録ID
        private static string   s_PreregistID = null;

        //キャラクターデータ
    	private static string   s_SaveData = null;

        //ゴールド数
        private static int      s_Gold = 0;

        //パールポット(有償)数
        private static int      s_Ruby_paid = 0;

        //パールポット(無償)数
        private static int      s_Ruby_free = 0;

        //広告解除状態
        private static string   s_Adunlock_date = null;

        //相続状態       on=true off=false
        private static bool     s_Inheritancestate = false;
    	
        //----

        static public bool isInitialized
        {
    		get{return s_bInitialized;}
    	}

        /// <summary>
        /// Exec prepends this base to every endpoint path below to build the full request URL.
        /// </summary>
        static public string URLBase
        {
    		get{return Config.urlBase;}
    	}

        /// <summary>
        /// The setter writes through to PlayerPrefs and saves at once, so a token received from the
        /// server is still there after a restart. Exec sends it as X-SPAPI-Access-Token when it is
        /// non-empty.
        /// </summary>
        static public string access_token
        {
    		get
            {
    			return s_AccessToken;
    		}

    		set
            {
    			AccessTokenUpdate(value);
    		}
    	}

        /// <summary>
        /// Kept in memory only. Erase sets it to null, so the X-SPAPI-APP-Version header is left
        /// out until a value is set again.
        /// </summary>
        static public string app_version
        {
            get
            {
                return s_AppVersion;
            }

            set
            {
                s_AppVersion = value;
            }
        }

        /// <summary>
        /// The setter does not persist. Only Initialize writes a generated UUID to PlayerPrefs.
        /// </summary>
        static public string uuid
        {
            get
            {
                return s_UUID;
            }

            set
            {
                s_UUID = value;
            }
        }

        /// <summary>
        /// Unlike uuid, the setter persists the value immediately. Exec sends it as the
        /// X-SPAPI-User-ID header when it is non-empty.
        /// </summary>
        static public string user_id
        {
            get
            {
                return s_UserID;
            }
            set
            {
                s_UserID = value;
               
                //データを保存する。
                PlayerPrefs.SetString(kUserID,s_UserID);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Nothing is cached between reads: every read asks DeepLink again and returns the "y10"
        /// value. It returns null when there is no link data or the value is empty.
        /// </summary>
        static public string preregist_id
        {
            get
            {
                // Reset first so that a value from an earlier read is never returned when the
                // current link has no data.
                s_PreregistID = null;
                if (DeepLink.GetData())
                {
                    String sKeyData = DeepLink.GetValue("y10");
                    
                    if(!String.IsNullOrEmpty(sKeyData))
                    {
                        s_PreregistID = sKeyData;
                        Debug.Log("s_PreregistID = " + s_PreregistID);
                    }else
                    {
                        Debug.Log("No y10 Data");
                    }
                }else
                {
                    Debug.Log("No Scheme Data");
                }
                return s_PreregistID;
            }
        }

        /// <summary>
        /// This property and the currency and ad-unlock values below are held in memory only and
        /// are not persisted here.
        /// </summary>
        static public string savedata
        {
            get
            {
                return s_SaveData;
            }

            set
            {
                s_SaveData = value;
            }
        }

        static public int gold_num
        {
            get
            {
                return s_Gold;
            }
            set
            {
                s_Gold = value;
            }
        }
        
        static public int ruby_paid_num
        {
            get
            {
                return s_Ruby_paid;
            }

            set
            {
                s_Ruby_paid = value;
            }
        }

        static public int ruby_free_num {
            get
            {
                return s_Ruby_free;
            }

            set
            {
                s_Ruby_free = value;
            }
        }

        /// <summary>
        /// Kept as the server's string. ToDateTime and isExpired parse strings in the default
        /// "yyyy-MM-dd HH:mm:ss" format.
        /// </summary>
        static public string adunlock_date
        {
            get
            {
                return s_Adunlock_date;
            }

            set
            {
                s_Adunlock_date = value;
            }
        }

        static public bool inheritancestate
        {
            get
            {
                return s_Inheritancestate;
            }

            set
            {
                s_Inheritancestate = value;
            }
        }


        //============================================================
        static public bool Initialize(string p_AppVersion, string p_UserType , string p_AppFaceTypeID)
        {
            // The flag is set before loading. The result is true only when a non-empty token was
            // stored earlier. PlayerPrefs returns the null default for any missing key.
            s_bInitialized = true;
            s_AppVersion = p_AppVersion;
            s_UserType = p_UserType;

            s_AccessToken = PlayerPrefs.GetString(kToken, null);
            s_UUID = PlayerPrefs.GetString(kUUID, null);
            s_UserID = PlayerPrefs.GetString(kUserID, null);

            // Runs on first launch, or after Erase deleted the key. The new UUID is saved at once
            // so later launches reuse it.
            if (String.IsNullOrEmpty(s_UUID))
            {
                s_UUID = GenerateUserID();
                PlayerPrefs.SetString(kUUID, s_UUID);
                PlayerPrefs.Save();
            }

            s_AppFaceTypeID = p_AppFaceTypeID;

            return !String.IsNullOrEmpty(s_AccessToken);
    	}

        //============================================================
        static public bool IsUserRegistered()
        {
            // Reads PlayerPrefs directly rather than s_AccessToken, so it gives the stored state
            // even before Initialize has run.
            return !String.IsNullOrEmpty(PlayerPrefs.GetString(kToken, null));
        }

        //============================================================
        static public void Erase()
        {
            // The in-memory s_UUID keeps its value, but its key is deleted, so the next Initialize
            // generates and stores a new UUID. Save data and currency fields are not touched.
            s_UserID = null;
            s_AccessToken = null;
            s_UserType = null;
            s_AppVersion = null;
            PlayerPrefs.DeleteKey(kUUID);
            PlayerPrefs.DeleteKey(kUserID);
            PlayerPrefs.DeleteKey(kToken);
            
            PlayerPrefs.Save();
            s_bInitialized = false;
        }

        //============================================================
        static private void AccessTokenUpdate(string p_AccessToken)
        {
            // Memory and PlayerPrefs are updated together and saved immediately.
            s_AccessToken = p_AccessToken;
            PlayerPrefs.SetString(kToken, p_AccessToken);
            PlayerPrefs.Save();
        }

        public static string GenerateUserID()
        {
            // The default Guid string is 36 characters in the form 8-4-4-4-12. The first 16
            // characters keep 8 hex digits, a hyphen, 4 hex digits, a hyphen and 2 hex digits.
            string wSetGuid = Guid.NewGuid().ToString();

            if (wSetGuid.Length > 16)
            {
                wSetGuid = wSetGuid.Substring(0, 16);
            }
            return wSetGuid;
        }

        static public DateTime Now(bool p_bUTC) {
            DateTime wNow = p_bUTC ? DateTime.UtcNow : DateTime.Now;
            return wNow;
        }

        /// <summary>
        /// Adds seconds to the chosen clock; a negative count gives a time in the past.
        /// </summary>
        static public DateTime After(bool p_bUTC,int p_nAfterSecond)
        {
            DateTime wNow = Now(p_bUTC) + TimeSpan.FromSeconds(p_nAfterSecond);
            return wNow;
        }

        /// <summary>
        /// Formats with the current culture. ToDateTime parses with the invariant culture.
        /// </summary>
        static public string NowString(bool p_bUTC, string p_Format = "yyyy-MM-dd HH:mm:ss")
        {
            DateTime wNow = Now(p_bUTC);
            string wNowString = wNow.ToString(p_Format);
            return wNowString;
        }

        static public string DateString(DateTime p_DateTime,string p_Format = "yyyy-MM-dd HH:mm:ss")
        {
            string wDateTime = p_DateTime.ToString(p_Format);
            return wDateTime;
        }

        /// <summary>
        /// Returns the OLE Automation epoch, a time far in the past, when the string is null or
        /// empty or does not match the format exactly. Parse failures are only logged.
        /// </summary>
        static public DateTime ToDateTime(string p_DateStr, string p_Format = "yyyy-MM-dd HH:mm:ss")
        {
            DateTime Datetime = DateTime.FromOADate(0);

            if(!string.IsNullOrEmpty(p_DateStr))
            {
                try
                {
                    Datetime = DateTime.ParseExact(p_DateStr, p_Format, System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.None);
                }
                catch
                {
                    Debug.LogError("ToDateTime Error:" + p_DateStr + "/" + p_Format);
                }
            }

            return Datetime;
        }

        static public bool isExpired(bool p_bUTC,string p_DateStr)
        {
            DateTime Expired = ToDateTime(p_DateStr);
            // Because of the epoch fallback, null, empty or unparsable strings always count as
            // expired. DateTime comparison uses ticks only, so p_bUTC decides which clock the
            // string is read against.
            return Now(p_bUTC) > Expired;
        }

        // HTTPエラーステータスメッセージ生成
        public static string ErrMessage(int p_Result)
        {
            // Casting an int to an enum does not check membership. Codes outside the switch, such
            // as 9999, fall through to the default message.
            eErrCode wCode = eErrCode.UnKnown;
            try
            {
                wCode = (eErrCode)p_Result;
            }
            catch
            {

            }

            // Returned for any code not handled below.
            string rMessage = "不明なエラー";
            switch (wCode)
            {
                // 既に登録済みのユーザーです。
                case eErrCode.AlreadyRegist:
                    {
                        rMessage = " 既に登録済みのユーザーです。";
                        break;
                    }

                // DBに存在しない ユーザ/パスワード/UUIDが送られてきた場合等
                case eErrCode.InvalidRegist:
                    {
                        rMessage = "入力内容に誤りがあります。";
                        break;
                    }

                // 不正なアクセス
                case eErrCode.Invalid:
                    {
                        rMessage = "不正なアクセスです。";
                        break;
                    }

                // 有効期限が切れています
                case eErrCode.Expired:
                    {
                        rMessage = "有効期限が切れています。";
                        break;
                    }
            }
            return rMessage;
        }
        
    	// URL
    	public static string	urlRegist					= "/api/user/regist.php";
        public static string    urlUserGet                  = "/api/user/userget.php";
        public static string    urlUserSet                  = "/api/user/userpatch.php";
        public static string    urlUserInheritanceGet       = "/api/user/inheritanceget.php";
        public static string    urlUserInheritance          = "/api/user/inheritance.php";
        public static string    urlUserLogin                = "/api/user/login.php";
        public static string    urlUserReceiptChack         = "/api/store/receiptcheck.php";
        public static string    urlUserMoneyGet             = "/api/user/moneyget.php";
        public static string    urlUserMoneySet             = "/api/user/moneypatch.php";
        public static string    urlUserMoneyGold            = "/api/user/moneygold.php";
        public static string    urlUserAdUnlock             = "/api/user/adunlock.php";
        public static string    urlUserAdUnlockGet          = "/api/user/adunlockget.php";
        public static string    urlStoreListGet             = "/api/store/storelist.php";
        public static string    urlCommonInfomation         = "/api/common/infomation.php";
        
        public static int kNewHour = 24;

    	// エラーコード
    	public enum eErrCode
    	{
    		/// <summary>
    		/// These are values of the result field in the response body, not HTTP statuses. Exec
    		/// reports any result other than 200 to the error callback, and reports 9999 when the
    		/// body cannot be parsed.
    		/// </summary>
    		AlreadyRegist       = 901,  // 既に登録済みのユーザーです。
    		InvalidRegist       = 902,  // DBに存在しない ユーザ/パスワード/UUIDが送られてきた場合
            Expired             = 908,  // 時間切れ
    		Invalid				= 909,  // 不正なアクセス
    		UnKnown             = 9999, // HTTPエラー
    	}

        // ストア情報
        public class StoreItemInfo
        {
            /// <summary>
            /// One store_list entry of BBMStoreList; its field names are the JSON keys.
            /// </summary>
            public int id;
            public string store_id;
            public string store_item_id;
            public int ruby_paid_num;
            public int ruby_free_num;
            public int disable;
        }

        //お知らせ情報
        public class Infomation
        {
            /// <summary>
            /// One entry of BBMInfomationGet.infomation; its field names are the JSON keys.
            /// </summary>
            public int id;
            public int should_show;
            public int app_action;
            public string infomation;
        }

        /// <summary>
        /// These literal key strings are what existing installs stored their values under. Changing
        /// one, including the "BBNBace" spelling, leaves earlier saved values unread.
        /// </summary>
        private static String kToken 		        = "BBNBase_kToken";
    	private static String kUUID 		        = "BBNBace_kUUID";
    	private static String kUserID 		    = "BBNBase_kUserID";
        private static String kPreregistID      = "BBNBase_kPreregistID";
    }
}
