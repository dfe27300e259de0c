/*
 * Keeps one persistent MonoBehaviour that wraps each app server API call. Each method builds a
 * request object and fills it from its arguments or from AppServer.BBCommon, then sends it with
 * Post, Patch or Get. On success it writes any returned currencies, save data, token or unlock
 * date back into BBCommon before passing the model to the caller's callback. BBCommon is therefore
 * the shared client state that later requests and other code read. UserRegistOrLogin is the
 * coroutine entry point: it initializes BBCommon if needed, picks login or registration, and polls
 * until either callback fires. Reset clears config and credentials and re-initializes, and
 * UserInheritance calls it before taking over another account.
 */
using System;
using System.Collections;
using AppServer;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.Events;

/// <summary>
/// アプリサーバ通信管理
/// </summary>
public class AppServerManager : MonoBehaviour
{
	/// <summary> 通信のウェイト時間 </summary>
	public static  float API_WAIT_SEC	= 0.25f;

	/// <summary> プレイヤー登録&ログイン済みか </summary>
	private bool bLoggedIn = false;

	/// <summary> ログイン済みフラグの取得/設定 </summary>
	public bool isLoggedIn
	{
		get { return bLoggedIn; }
		set { bLoggedIn = value; }
	}

	/// <summary> インスタンスの取得 </summary>
	public static AppServerManager instance
	{
		// Returns the cached instance if there is one, otherwise looks for one in the scene, and
		// only then creates one from the prefab.
		get
		{
			// 取得済なら、そのインスタンスを返す
			if ( null != s_Instance )	{	return s_Instance;	}
			
			// 取得できていなければ、検索して返す
			System.Type t = typeof( AppServerManager );
			// Looking in the scene first means an instance already placed there is reused instead
			// of a second prefab copy being made.
			s_Instance = GameObject.FindObjectOfType(t) as AppServerManager;
			if ( null == s_Instance )
			{
				// When the prefab copy is created, its Awake also assigns s_Instance and marks the
				// object to survive scene loads.
				AppServerManager prefab = ResourcesWrapper.Load<AppServerManager>("Prefabs/Server/AppServerManager");
				s_Instance = Instantiate(prefab);
			}
			// Re-enters the getter, which now returns the cached s_Instance from its first check.
			return instance;
		}
	}
	
	/// <summary> インスタンス変数 </summary>
	private static AppServerManager s_Instance;

	#region MonoBehavior
	
	/// <summary> Awake </summary>
	private void Awake()
	{
		// インスタンスは無いか
		if ( null != s_Instance && this != s_Instance )
		{
			// このインスタンスを破棄する
			Destroy( gameObject );
			// Returning here stops the duplicate from replacing s_Instance or being marked
			// DontDestroyOnLoad, so the first instance remains the only one.
			return;
		} 

		// インスタンスを設定する
		s_Instance = this;
		//シーンをまたいでも このオブジェクトを破棄しない
		DontDestroyOnLoad( gameObject );
	}

	#endregion // MonoBehavior

	#region User

	/// <summary> プレイヤー登録 </summary>
	public void UserRegist( Action<AppServer.BBMRegist> p_CompCallback = null, Action<long, string> p_ErrCallback = null)
	{
		// Registration sends the device uuid and pre-registration id already held in BBCommon.
		var apiRequest = new AppServer.BBNRegist();
		apiRequest.uuid = AppServer.BBCommon.uuid;
		apiRequest.preregist_id = AppServer.BBCommon.preregist_id;
		apiRequest.Post( (model) =>
		{
			// Login is marked done even if no token comes back. The token and user id are
			// overwritten only when access_token is non-empty, so an empty one leaves any earlier
			// credentials in BBCommon.
			bLoggedIn = true;

			if (!string.IsNullOrEmpty(model.access_token))
			{
				AppServer.BBCommon.access_token = model.access_token;
				AppServer.BBCommon.user_id = model.user_id;
			}
			else
			{
			}

			// 事前登録ボーナス
		    if (!string.IsNullOrEmpty(model.preregist_bonus))
			{

			}

			p_CompCallback.Call(model);

		} , (resCode, errMessage) =>
		{
			p_ErrCallback.Call(resCode,errMessage);
		});
	}

	/// <summary> プレイヤーログイン </summary>
	public void UserLogin( Action<AppServer.BBMUserLogin> p_CompCallback = null, Action<long, string> p_ErrCallback = null )
	{
		var apiRequest = new AppServer.BBNUserLogin();
		apiRequest.preregist_id = AppServer.BBCommon.preregist_id;
		apiRequest.Patch( ( model ) =>
		{
			// On success, BBCommon's currency counts, save data and ad-unlock date are replaced
			// with the server's values, so later reads see the logged-in account's state.
			bLoggedIn = true;

			// 所持ゲージ
			AppServer.BBCommon.ruby_paid_num = model.ruby_paid_num;
			AppServer.BBCommon.ruby_free_num = model.ruby_free_num;
			AppServer.BBCommon.gold_num = model.gold_num;
			AppServer.BBCommon.savedata = model.savedata;
			AppServer.BBCommon.adunlock_date = model.adunlock_date;

			// 日々のログインボーナス
			if(model.login_bonus_gold_num > 0)
			{
			}

			// 事前登録ボーナス
		    if (!string.IsNullOrEmpty(model.preregist_bonus))
			{
			}

			p_CompCallback.Call( model );

		}, ( resCode, errMessage ) =>
		{
			p_ErrCallback.Call( resCode, errMessage );
		} );
	}

	/// <summary> ゲーム情報取得 </summary>
	public void UserGet()
	{
		// This method takes no callbacks, so results reach the rest of the game only through
		// BBCommon, and failures are only logged.
		var apiRequest = new AppServer.BBNUserGet();
		apiRequest.Get( ( model ) =>
		{
			// 所持ゲージ
			AppServer.BBCommon.ruby_paid_num = model.ruby_paid_num;
			AppServer.BBCommon.ruby_free_num = model.ruby_free_num;
			AppServer.BBCommon.gold_num = model.gold_num;
			AppServer.BBCommon.savedata = model.savedata;
			AppServer.BBCommon.adunlock_date = model.adunlock_date;
			Debug.Log("user-get: = " + JsonConvert.SerializeObject(model));
		}, ( resCode, errMessage ) =>
		{
			Debug.LogError("user-get Error " + resCode + ", " + errMessage);
		} );
	}

	/// <summary> ゲーム情報登録 </summary>
	public void UserSet(string p_SaveData, Action<AppServer.BBMUserSet> p_CompCallback = null, Action<long, string> p_ErrCallback = null)
	{
		// The save string is sent unchanged and BBCommon.savedata is not updated here, so readers
		// of it still see the value from the last login or get.
		var apiRequest = new AppServer.BBNUserSet();
		apiRequest.savedata = p_SaveData;
		apiRequest.Patch( ( model ) =>
		{
			p_CompCallback.Call( model );

		}, ( resCode, errMessage ) =>
		{
			p_ErrCallback.Call( resCode, errMessage );
		} );
	}

	/// <summary> ゲーム情報取得(ゲージのみ) </summary>
	public void UserMoneyGet()
	{
		// Refreshes only gold and the paid and free ruby counts; save data and the unlock date in
		// BBCommon are left as they were.
		var apiRequest = new AppServer.BBNUserMoneyGet();
		apiRequest.Get( ( model ) =>
		{
			AppServer.BBCommon.gold_num			= model.gold_num;
			AppServer.BBCommon.ruby_paid_num	= model.ruby_paid_num;
			AppServer.BBCommon.ruby_free_num	= model.ruby_free_num;
			Debug.Log("user-money-get: = " + JsonConvert.SerializeObject(model));
		}, ( resCode, errMessage ) =>
		{
			Debug.LogError("user-money-get Error " + resCode + ", " + errMessage);
		} );
	}

	/// <summary> ゲーム情報登録(ゲージのみ) </summary>
	public void UserMoneySet(int p_AddGoldNum,Action<AppServer.BBMUserMoneySet> p_CompCallback = null, Action<long, string> p_ErrCallback = null)
	{
		var apiRequest = new AppServer.BBNUserMoneySet();
		// The argument goes into gold_num with both ruby fields zero. The success handler then
		// overwrites the three BBCommon counts with the totals from the response instead of adding
		// locally.
		apiRequest.gold_num = p_AddGoldNum;
		apiRequest.ruby_paid_num = 0;
		apiRequest.ruby_free_num = 0;
		apiRequest.Patch( ( model ) =>
		{
			// 所持ゲージ
			AppServer.BBCommon.gold_num = model.gold_num;
			AppServer.BBCommon.ruby_paid_num = model.ruby_paid_num;
			AppServer.BBCommon.ruby_free_num = model.ruby_free_num;

			p_CompCallback.Call( model );
		}, ( resCode, errMessage ) =>
		{
			p_ErrCallback.Call( resCode, errMessage );
		} );
	}

	/// <summary> ルビー消費(ガチャ企画用) </summary>
	public void UserMoneyGold(int p_UseRubyNum,int p_GoldNum, Action<AppServer.BBMUserMoneyGold> p_CompCallback = null, Action<long, string> p_ErrCallback = null)
	{
		var apiRequest = new AppServer.BBNUserMoneyGold();
		apiRequest.gold_num = p_GoldNum;
		apiRequest.ruby_num = p_UseRubyNum;

		apiRequest.Post((model) =>
		{
			// A response that arrives can still carry a failure result. A result of 200 copies the
			// new counts into BBCommon, 910 leaves them unchanged, and the completion callback
			// gets the model in every case, so callers must check result.
			if (model.result == 200 /* 成功 */)
			{
				// 所持ゲージ
				AppServer.BBCommon.gold_num = model.gold_num;
				AppServer.BBCommon.ruby_paid_num = model.ruby_paid_num;
				AppServer.BBCommon.ruby_free_num = model.ruby_free_num;
			}
			else if (model.result == 910 /* ルビー不足 */)
			{
			}

			p_CompCallback.Call(model);

		}, (resCode, errMessage) =>
		{
			p_ErrCallback.Call(resCode, errMessage);
		});
	}

	/// <summary> レシートチェック </summary>
	public void ReceiptCheck(string receipt,UnityEngine.Purchasing.Product product, PurchaserIAP purchaserIAP)
	{
		var apiRequest = new AppServer.BBNReceiptCheck();
		apiRequest.receipt = receipt;
		apiRequest.Post((model) =>
		{
			// The purchase is confirmed only after the server accepts the receipt; the error
			// handler does nothing, so on failure the purchase stays pending.
			purchaserIAP.ConfirmPendingPurchase(product);
		}, (resCode, errMessage) =>
		{
		});
	}

	/// <summary> ストアリスト取得 </summary>
	public void StoreListGet()
	{
		// The store list is only logged and is not stored anywhere.
		var apiRequest = new AppServer.BBNStoreList();
		apiRequest.Get((model) =>
		{
			Debug.Log("store-storelist-get: = " + JsonConvert.SerializeObject(model));
		}, (resCode, errMessage) =>
		{
			Debug.LogError("ustore-storelist-get Error " + resCode + ", " + errMessage);
		});
	}

	/// <summary> ユーザーアンロック </summary>
	public void UserAdUnlock(int p_UseRubyNum, Action<AppServer.BBMUserAdUnlock> p_CompCallback = null, Action<long, string> p_ErrCallback = null)
	{
		var apiRequest = new AppServer.BBNUserAdUnlock();
		apiRequest.use_ruby_num = p_UseRubyNum;

		apiRequest.Patch((model) =>
		{
			// Unlike UserMoneyGold, the unlock date and ruby counts are written before result is
			// checked, so a 910 response also replaces them with the server's values.
			AppServer.BBCommon.adunlock_date = model.adunlock_date;
			AppServer.BBCommon.ruby_paid_num = model.ruby_paid_num;
			AppServer.BBCommon.ruby_free_num = model.ruby_free_num;

			if (model.result == 200 /* 成功 */)
			{
			}
			else if (model.result == 910 /* ルビー不足 */)
			{

			}

			p_CompCallback.Call(model);

		}, (resCode, errMessage) =>
		{
			p_ErrCallback.Call(resCode, errMessage);
		});
	}

	/// <summary> ゲーム情報取得(アドアンロック情報のみ) </summary>
	public void UserAdUnlockGet()
	{
		// Updates only the ad-unlock date in BBCommon; failures are only logged.
		var apiRequest = new AppServer.BBNUserAdUnlockGet();
		apiRequest.Get( ( model ) =>
		{
			AppServer.BBCommon.adunlock_date = model.adunlock_date;
			Debug.Log( "user-adunlock-get: = " + JsonConvert.SerializeObject( model ) );
		}, ( resCode, errMessage ) =>
		{
			Debug.LogError( "user-adunlock-get Error " + resCode + ", " + errMessage );
		} );
	}

	/// <summary> ゲーム引継ぎ情報登録 </summary>
	public void UserInheritanceGenerate(string p_SaveData, Action<AppServer.BBMUserInheritanceGenerate> p_CompCallback = null, Action<long, string> p_ErrCallback = null)
	{
		var apiRequest = new AppServer.BBNUserInheritanceGenerate();
		// Uses the user_id stored by an earlier registration or takeover, so this needs one of
		// those to have succeeded first.
		apiRequest.user_id = AppServer.BBCommon.user_id;
		apiRequest.savedata = p_SaveData;
		apiRequest.Post((model) =>
		{
			p_CompCallback.Call(model);

		}, (resCode, errMessage) =>
		{
			p_ErrCallback.Call(resCode, errMessage);
		});
	}

	/// <summary> ゲーム引継ぎ情報取得 </summary>
	public void UserInheritance(string p_UserID, string p_Password, Action<AppServer.BBMUserInheritance> p_CompCallback = null, Action<long, string> p_ErrCallback = null)
	{
		// Clears config, credentials and the login flag first, so the takeover starts after
		// BBCommon.Erase and a fresh Initialize.
		Reset();

		var apiRequest = new AppServer.BBNUserInheritance();
		apiRequest.uuid = AppServer.BBCommon.uuid;
		apiRequest.user_id = p_UserID;
		apiRequest.password =p_Password;
		apiRequest.Post( ( model ) =>
		{
			// ここまで来れば登録成功してるハズなので保存する
			if (!string.IsNullOrEmpty(model.access_token))
			{
				AppServer.BBCommon.user_id = model.user_id;
				AppServer.BBCommon.access_token = model.access_token;
				AppServer.BBCommon.savedata	= model.savedata;
				// The completion callback runs only when access_token is non-empty. Otherwise
				// neither callback is called, and BBCommon keeps the erased state from Reset.
				p_CompCallback.Call( model );
			}

		}, ( resCode, errMessage ) =>
		{
			p_ErrCallback.Call(resCode, errMessage);
		} );
	}

	/// <summary> インフォメーション取得 </summary>
	public void InfomationGet()
	{
		// The information response is only logged and is not stored anywhere.
		var apiRequest = new AppServer.BBNInfomationGet();
		apiRequest.Get( ( model ) =>
		{
			Debug.Log( "infomation: = " + JsonConvert.SerializeObject( model ) );
		}, ( resCode, errMessage ) =>
		{
			// エラー表示
			Debug.LogError( "infomation Error " + resCode + ", " + errMessage );
		} );
	}

	/// <summary>プレイヤー登録&ログイン</summary>
	public IEnumerator UserRegistOrLogin(UnityAction<int> i_Callback = null)
	{
		// 強制サーバへのアクセスが有効になっているか、ログイン済みなら終了
		if (GlobalData.Instance.bNoServerAccess || isLoggedIn)
		{
			// Reports 0 at once, without any request, when server access is disabled or the login
			// flag is already set.
			i_Callback?.Invoke(0);
			yield break;
		}

		// 初期化されていなければ初期化処理を行う
		if (!AppServer.BBCommon.isInitialized)
		{
			// アプリのバージョン、認証タイプ、端末のフェイスタイプを与えてクライアント情報をセットアップする
			AppServer.BBCommon.Initialize(AppServer.Config.appVersion, AppServer.Config.userType, AppServer.Config.appFaceTypeID);
		}

		// 通信完了待ち
		bool _bDone = false;
		bool _bErr = false;

		// A user already registered in BBCommon logs in; otherwise a new registration is made.
		if (AppServer.BBCommon.IsUserRegistered())
		{   // 登録済み
			UserLogin((model) =>
			{
				_bDone = true;
			},
			(resCode, errMessage) =>
			{
				// An error sets both flags, so the wait loop below ends and the caller is told of
				// the failure.
				_bDone = true; // もうだめー
				_bErr = true;
			});
		}
		else
		{   // 未登録
			UserRegist((model) =>
			{
				// 事前登録ボーナス
				if (!string.IsNullOrEmpty(model.preregist_bonus))
				{
				}
				_bDone = true;
			}, (resCode, errMessage) =>
			{
				_bDone = true; // もうだめー
				_bErr = true;
			});
		}

		// Polls every API_WAIT_SEC seconds. With 0.25 and a reply after 0.6 s, the loop sees
		// _bDone after its third wait, at about 0.75 s. There is no timeout, so the coroutine
		// keeps waiting while neither callback fires.
		while (!_bDone)
		{
			yield return new WaitForSeconds(API_WAIT_SEC);
		}

		if (i_Callback != null)
		{
			// 0 means registered or logged in, and -1 means the request failed.
			if (_bErr)
			{
				i_Callback(-1);
			}
			else
			{
				i_Callback(0);
			}
		}
	}

	/// <summary>プレイヤー登録&ログイン用の設定をクリアする</summary>
	public void Reset()
	{
		// Config is reset to defaults and BBCommon erased before Initialize reads the refreshed
		// Config values. Clearing bLoggedIn lets UserRegistOrLogin send a request again.
		AppServer.Config.ResetToDefault();
		AppServer.BBCommon.Erase();

		// 差し替えたConfigを再度送信
		AppServer.BBCommon.Initialize(
			AppServer.Config.appVersion,
			AppServer.Config.userType,
			AppServer.Config.appFaceTypeID);

		// 未ログインに設定
		bLoggedIn = false;
	}

	#endregion
}
