/*
 * Wraps the Maio ad service as a single static instance. Its static field initializer runs the
 * constructor, which registers the event handlers and starts the service with the media id. Show
 * stores one caller callback and plays an ad in the zone if one can be shown. The callback is
 * invoked when the ad is closed.
 */
using UnityEngine;

public class MaioManager
{
	public const string	MaioMediaId = "YOUR_MAIO_MEDIA_ID";	// ユニティプレイヤー
	public const string	MaioZoneId = "YOUR_MAIO_ZONE_ID";	// メインスロットの回転数が指定回数に達したらとか&&無敵中

	public enum Result
	{
		NONE,
		FINISHED,
		SKIPPED,
		FAILED
	}



    // マネージャ
    static MaioManager	_manager = new MaioManager();
	// コールバックの関数
	static System.Action<Result>	_callback = null;
	// 結果
	static Result					_res = Result.FAILED;

	MaioManager()
	{
		Start();
	}

	//**
	// インスタンスを返却する
	//**
	public static MaioManager	GetInstance()
	{
		return	_manager;
	}

	//**
	// 開始処理
	//**
	void	Start()
	{
		// maioの各イベントを登録
		Maio.OnInitialized	+= OnInitialized;
		Maio.OnFinishedAd	+= OnFinishedAd;
		Maio.OnClosedAd		+= OnClosedAd;
		Maio.OnFailed		+= OnFailed;
		Maio.Start(MaioMediaId);
		Debug.Log("OK!! OK!! OK!! COOL!!!!");
	}

	//**
	// 終了処理
	//**
	void	OnDestroy()
	{
		// 登録解除
		Maio.OnInitialized	-= OnInitialized	;
		Maio.OnFinishedAd	-= OnFinishedAd	;
		Maio.OnClosedAd		-= OnClosedAd		;
		Maio.OnFailed		-= OnFailed		;
	}

	//**
	// 視聴可能かどうかを返す
	//**
	static	public	bool	IsReady()
	{
		bool	ret = false;	// 結果用

		// 視聴可能かどうかをチェック
		if( Maio.CanShow(MaioZoneId) )
		{
			ret = true;
		}

		return	ret;
	}

	//**
	// 動画の再生
	//**
	static	public	bool	Show(System.Action<Result> callback)
	{
		// Returns false without playing when no ad can be shown. The callback is still stored in
		// that case and stays in place until an ad closes.
		bool	ret = false;	// 結果用

		// 飛んでくるか確認用
		Debug.Log("IN!! IN!! IN!!");

		// コールバックを取得
		_callback = callback;
		// 結果を失敗にしておく
		_res = Result.FAILED;

		// 視聴可能かどうかをチェック
		if( Maio.CanShow(MaioZoneId) )
		{
			Debug.Log("SHOW!! SHOW!! SHOW!!");
			// 動画を表示する
			Maio.Show(MaioZoneId);
			ret = true;
		}
		else
		{
			Debug.Log("NOT SHOW!! NOT SHOW!! NOT SHOW!!");
			ret = false;
		}

		return	ret;
	}

	void	OnInitialized()
	{
	}

	void	OnFinishedAd(  string zoneId, int playtime, bool skipped, string rewardParam )
	{
	}

	void	OnClosedAd( string zoneId )
	{
		// 確認用
		Debug.Log("EXIT!! EXIT!! EXIT!!");

		// コールバックで結果を返す
		if( _callback != null )
		{
			// FINISHED is reported on every close, skipped or not. The callback is cleared so one
			// Show gets at most one result. OnFailed never invokes the callback.
			_callback( Result.FINISHED );
			_callback = null;
		}

		// 確認用
		Debug.Log("END!! END!! END!!");
	}

	void	OnFailed( string zoneId, Maio.FailReason reason)
    {
		// 失敗したときの確認用
		Debug.Log("FAIL!! FAIL!! FAIL!!");
		Debug.Log(zoneId);
		Debug.Log(reason);
    }
}
