/*
 * Sets up one network client object that lasts across scene loads. Awake keeps whichever instance
 * runs first while the static flag is clear and destroys any later one. It then resets the
 * connection, room, lobby and scene-sync state to empty starting values, sets the peer state and
 * the default lobby, and finishes with the base class's Awake. OnDestroy runs the base teardown
 * before destroying this component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using IndependentStream;
using quanovel.STREAM.Extensions;

namespace PelnoTia
{
    /// <summary>
    /// NWライブラリクライアントとしての処理を記述するクラス
    /// </summary>
    class NetworkingPeer : NetworkingPeerBase
    {
        public NetworkingPeer( string playername ) : base( playername )
        {
        }


		/// <summary>
		/// Static, so the first Awake that sets it affects every later instance, not just its own
		/// object.
		/// </summary>
		public static bool m_IsCreated = false;
        /// <summary>
        /// 初期化
        /// </summary>
        public override void Awake()
        {
			if (m_IsCreated)
			{
				Destroy(gameObject);
				// Returning straight after Destroy means the duplicate skips both the field setup
				// and base.Awake.
				return;
			}
			m_IsCreated = true;

            // シーンが遷移してもオブジェクトを破棄しない
            DontDestroyOnLoad(gameObject);
            // Create lock object.
            _namePhotonViewLock = new NetworkingPeerBase.NamePhotonViewLock();
            // Create lock object.
            _idPhotonViewLock = new NetworkingPeerBase.IdPhotonViewLock();
            // スレッド用ロックオブジェクトの作成
            _locker = new NetworkingPeerBase.ThreadLocker(this);
            // サーバーと接続中か
            _isConnected = false;
            // サーバーに接続試行中か
            _connectInProgress = false;
            // ひとつの Room に参加しているクライアント(プレイヤー)情報
            _playerInfos = new Dictionary<string, RoomData>();
            // Roomに参加しているクライアント(プレイヤー)情報
            _playerRoomInfos = new NormerelPlayer[0];
            // Roomに入っているか
            _inRoom = false;
            // シーン起動準備中か
            _isCommunicationLoadLevel = true;
            // インスタンスシーンゲームオブジェクト
            _instantiatedObjects      = new Dictionary<string, GameObject>();
            // ロード済みシーンを同期しているか
            _isSynchronizedLoadLevel  = false;
            _hostId                   = 0;
            _lobbyList                = new List<LobbyData>();
            _roomMasterPlayerIdList   = new HashSet<int>();
            _roomMasterGroupIdList    = new HashSet<int>();

            SetPeerState( PeerState.PeerCreated );
            SetLobbyFlag( false );
            SetDefaultLobby( LobbyInfo.Default );

            // The base initialisation runs last, once every field above has its starting value.
            base.Awake();
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            Destroy( this );
        }
    }
}
