/*
 * Central sound player that survives scene loads. Awake turns the inspector arrays into ID-to-clip
 * tables and fetches GlobalData, which stores the volume and mute settings, so Awake must run
 * before any volume or mute property is read. Each sound effect plays on its own child GameObject
 * with an SEHandler and is tracked per ID in sePlayingList until StopSE destroys it or the handler
 * reports back through OnSEPlayEnd. Background music uses a single child "BGM" object whose
 * AudioSource is reused while it loops and rebuilt after a one-shot track.
 */
using UnityEngine;
using System.Collections.Generic; //リストを使うのに必要

/// <summary>
/// サウンドの統括マネージャー
/// </summary>
/// <remarks>
/// BGMとSEの再生、停止の管理
/// </remarks>
public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Cached by Instance and stays null until the first lookup.
    /// </summary>
    private static SoundManager instance = null;

    /// <summary>
    /// SEデータ
    /// シリアライズ用
    /// </summary>
    [System.Serializable]
    public struct SEData
    {
        public eSoundEffect soundEffectID;
        public AudioClip audioClip;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="inSEID"></param>
        /// <param name="inAudioClip"></param>
        public SEData(eSoundEffect inSEID, AudioClip inAudioClip)
        {
            soundEffectID = inSEID;
            audioClip = inAudioClip;
        }
    }

    [System.Serializable]
    public struct BGMData
    {
        public eBGM bgmID;
        public AudioClip audioClip;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="inBGMID"></param>
        /// <param name="inAudioClip"></param>
        public BGMData(eBGM inBGMID, AudioClip inAudioClip)
        {
            bgmID = inBGMID;
            audioClip = inAudioClip;
        }
    }

    public SEData[] seDataList;
    public BGMData[] bgmDataList;

    private Dictionary<eSoundEffect, AudioClip> seDataTable = new Dictionary<eSoundEffect, AudioClip>();
    private Dictionary<eBGM, AudioClip> bgmDataTable = new Dictionary<eBGM, AudioClip>();
    /// <summary>
    /// Handlers tracked per ID; index 0 is the oldest still in the list, which PlaySEIfNotPlaying
    /// and PlaySEReuse both rely on.
    /// </summary>
    private Dictionary<eSoundEffect, List<SEHandler>> sePlayingList = new Dictionary<eSoundEffect, List<SEHandler>>();

    private GameObject m_BGMObj = null;
    private AudioSource m_BGMAudioSource = null;

    private GlobalData globalData;

    /// <summary>
    /// シングルトン
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            if (instance != null)
            {
                return instance;
            }

            // シーン上から取得
            var type = typeof(SoundManager);
            // Lookup order is the cached value, then any SoundManager already in the scene, then a
            // new instance of the Resources prefab, whose Awake marks it DontDestroyOnLoad.
            instance = FindObjectOfType(type) as SoundManager;
            if (instance == null)
            {
                var obj = ResourcesWrapper.Load<SoundManager>("Prefabs/Sound/SoundManager");
                instance = Instantiate(obj);
            }

            return instance;
        }
    }

    /// <summary>
    /// BGMボリューム
    /// </summary>
    public float VolBGM
    {
        get
        {
            return globalData.fVolBGM;
        }
        set
        {
            globalData.fVolBGM = value;
            // The new volume only reaches a source that is playing now; otherwise PlayBGM applies
            // it when the next track starts.
            if (IsPlayingBGM())
            {
				m_BGMAudioSource.volume = value;
			}
        }
    }

    /// <summary>
    /// SEボリューム
    /// </summary>
    public float VolSE
    {
        get
        {
			return globalData.fVolSE;
		}
        set
        {
            // Effects that are already playing keep their volume, because PlaySE reads this value
            // only when an effect starts.
            globalData.fVolSE = value;
        }
    }

    public bool MuteBGM
    {
        get
        {
			return globalData.bMuteBGM;
        }
        set
        {
            // Setting this does not stop the current track; it only makes later PlayBGM calls
            // return without playing.
            globalData.bMuteBGM = value;
        }
    }

    public bool MuteSE
    {
        get
        {
			return globalData.bMuteSE;
        }
        set
        {
            globalData.bMuteSE = value;
        }
    }

    public AudioSource PlaySE(eSoundEffect inSEID, bool inIsLoop = false)
    {
        // Muted or unknown IDs give null, so callers must check the result.
        if (MuteSE)
        {
			return null;
        }
		if (seDataTable.ContainsKey(inSEID))
        {
            AudioClip    _AudioClip = seDataTable[inSEID];

            // A fresh object per call lets several copies of the same effect overlap.
            GameObject _SEObj = new GameObject(inSEID.ToString());
            _SEObj.transform.parent = this.gameObject.transform;

            SEHandler _Handler = _SEObj.AddComponent<SEHandler>();
            _Handler.Init(inSEID, _AudioClip, this.OnSEPlayEnd);
            _Handler.Play(VolSE, inIsLoop);

            if (!sePlayingList.ContainsKey(inSEID))
            {
                sePlayingList.Add(inSEID, new List<SEHandler>());
            }

            sePlayingList[inSEID].Add(_Handler);

            if (!inIsLoop)
            {
                // One-shot effects destroy themselves when the clip ends; looped ones stay until
                // StopSE or StopAllSE.
                Destroy(_SEObj, _AudioClip.length);
            }

            return _Handler.AudioSource;
        }

        return null;
    }

    public AudioSource PlaySEIfNotPlaying(eSoundEffect inSEID, bool inIsLoop = false)
    {
        if (MuteSE)
        {
            return null;
        }
		// Returns the oldest tracked source instead of starting a second copy, and the loop flag
		// is ignored in that case.
		if (sePlayingList.ContainsKey(inSEID) && sePlayingList[inSEID].Count > 0)
        {
			return sePlayingList[inSEID][0].AudioSource;
        }

        return PlaySE(inSEID, inIsLoop);
    }

    public AudioSource PlaySEReuse(eSoundEffect inSEID, bool inIsLoop = false)
    {
        if (MuteSE)
        {
            return null;
        }

        // Example: with four copies of an ID tracked, a fifth call restarts the one at index 0 and
        // returns its source instead of creating a new object, and the loop argument is not
        // applied.
        int maxPlayUnit = 4;
        if (sePlayingList.ContainsKey(inSEID) && sePlayingList[inSEID].Count >= maxPlayUnit)
        {
            var s = sePlayingList[inSEID][0];
            s.Replay();
            return s.AudioSource;
        }
        else
        {
            return PlaySE(inSEID, inIsLoop);
        }
    }


    public void StopSE(eSoundEffect inSEID)
    {
        if (sePlayingList.ContainsKey(inSEID))
        {
            for(int i=0;i<sePlayingList[inSEID].Count;i++)
            {
				// Destroys the objects directly, then empties the list so later lookups do not
				// return these handlers.
				Destroy(sePlayingList[inSEID][i].gameObject);
            }
            sePlayingList[inSEID].SafeClear();
        }
    }

	public void StopAllSE()
    {
        //全て
        var enumarr = System.Enum.GetValues(typeof(eSoundEffect));
        foreach (eSoundEffect series in enumarr)
        {
            StopSE(series);
        }
	}

    public void StopAllEngineSE()
    {
        //エンジン音のみ
        //5～22
        for (int se = 5; se <= 22; se++)
        {
            // Casts each integer straight to the enum, so this depends on those numeric values
            // keeping their current effects.
            StopSE((eSoundEffect)se);
        }
    }

    public void OnSEPlayEnd(eSoundEffect inSEID, SEHandler inSEHandler)
    {
        if (sePlayingList.ContainsKey(inSEID))
        {
            // Removing the handler here keeps the count checks in PlaySEIfNotPlaying and
            // PlaySEReuse in step with what is really playing.
            sePlayingList[inSEID].Remove(inSEHandler);
        }
    }

    public bool IsPlayingBGM()
    {
        // Unity's null check is also true once an object has been destroyed, so a one-shot track
        // whose delayed Destroy has run reports false.
        if (m_BGMObj == null)
        {
            return false;
        }
        if(m_BGMAudioSource == null)
        {
            return false;
        }

        return m_BGMAudioSource.isPlaying;
    }

    public void StopBGM()
    {
        if (m_BGMObj == null)
        {
            return;
        }
        if (m_BGMAudioSource == null)
        {
            return;
        }
            
        m_BGMAudioSource.Stop();
    }

    public bool PlayBGM(AudioClip inBGM, bool inIsLoop)
    {
        if (MuteBGM)
        {
            // Muting reports success without playing, unlike a null clip, which returns false.
            return true;
        }

        if(inBGM == null)
        {
            return false;
        }

		if (m_BGMAudioSource != null && !m_BGMAudioSource.loop)
        {
			// A one-shot track still has a delayed destroy pending, so it is replaced by a new object.
			m_BGMAudioSource.Stop();
			Destroy(m_BGMObj);
			m_BGMObj = null;
			m_BGMAudioSource = null;
		}

		// After the one-shot cleanup above or a completed delayed Destroy, both references compare
		// null and are rebuilt here; a looping source is reused as is.
		if(m_BGMObj == null)
        {
			m_BGMObj = new GameObject("BGM");
            m_BGMObj.transform.parent = this.gameObject.transform;
		}

		if (m_BGMAudioSource == null)
        {
			m_BGMAudioSource = m_BGMObj.AddComponent<AudioSource>();
		}

		if (m_BGMAudioSource.isPlaying)
        {
			m_BGMAudioSource.Stop();
		}

		m_BGMAudioSource.clip = inBGM;
        // spatialBlend 0 makes the track fully 2D, so listener position does not change its
        // loudness.
        m_BGMAudioSource.spatialBlend = 0;
		m_BGMAudioSource.volume = VolBGM;
        m_BGMAudioSource.loop = inIsLoop;
        m_BGMAudioSource.Play();

        if (!inIsLoop)
        {
			// Same scheduled cleanup as one-shot effects; a later PlayBGM call removes the object
			// sooner if it comes first.
			Destroy(m_BGMObj, inBGM.length);
		}

        return true;
    }

    public bool PlayBGM(eBGM inBGMID, bool inIsLoop)
    {
        if (MuteBGM)
        {
            return true;
        }

		if (bgmDataTable.ContainsKey(inBGMID))
        {
            // Once the ID is found this returns true, whatever the clip overload reports.
            this.PlayBGM(bgmDataTable[inBGMID], inIsLoop);

            return true;
        }

        return false;
    }

    void BuildSEData()
    {
        for (int i = 0; i < seDataList.Length; i++)
        {
            // Dictionary.Add throws on a repeated ID, so each effect may appear only once in
            // seDataList.
            seDataTable.Add(seDataList[i].soundEffectID, seDataList[i].audioClip);
        }
    }

    void BUildBGMData()
    {
        for (int i = 0; i < bgmDataList.Length; i++)
        {
            // Same rule for bgmDataList: a repeated BGM ID throws here.
            bgmDataTable.Add(bgmDataList[i].bgmID, bgmDataList[i].audioClip);
        }
    }

    void Awake ()
    {
        // Keeps the manager and its child SE and BGM objects alive across scene changes.
        DontDestroyOnLoad (gameObject);

        BuildSEData ();
        BUildBGMData ();

        this.globalData = GlobalData.Instance;
    }
}
