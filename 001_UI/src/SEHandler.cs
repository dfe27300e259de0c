/*
 * Plays one sound-effect clip on an AudioSource that Init adds to this object. When destroyed, it
 * reports its effect id and itself to the delegate given by its owner. Init must run before Play,
 * Replay or destruction, because those use the added source.
 */
using UnityEngine;
using UnityEngine.Events;

public class SEHandler : MonoBehaviour
{
    public AudioSource AudioSource
    {
        get
        {
            return mAudioSource;
        }
    }

    private eSoundEffect                          mPlayingSE = 0;
    private UnityAction<eSoundEffect, SEHandler>  mOnDestroyDelegate = null;
    private AudioSource                           mAudioSource = null;
    private AudioClip   mAudioClip = null;  // 保存しておく

    #region Public.
    /// <summary> SEHandlerの初期化をするメソッド </summary>
    public void Init(eSoundEffect inSE, AudioClip i_AudioClip, UnityAction<eSoundEffect, SEHandler> inOnDestroyDelegate)
    {
        mPlayingSE = inSE;
        mOnDestroyDelegate = inOnDestroyDelegate;
        mAudioSource = gameObject.AddComponent<AudioSource>();

        // 使われ方によってはすぐstopする可能性があるので保存しておく
        mAudioClip = i_AudioClip;
    }
    /// <summary> 再生するメソッド </summary>
    public void Play(float inVolume = 1, bool inIsLoop = false)
    {
        // ここでAudioClipを読み込む
        mAudioSource.clip = mAudioClip;

        // A spatialBlend of 0 makes the sound fully 2D, independent of its position.
        mAudioSource.spatialBlend = 0;
        mAudioSource.volume = inVolume;
        mAudioSource.loop = inIsLoop;
        mAudioSource.Play();
    }
    /// <summary> 再度再生するメソッド </summary>
    public void Replay()
    {
        mAudioSource.Stop();
        // Rewinds to the start so Replay always restarts the clip, whatever its current state.
        mAudioSource.time = 0;
        mAudioSource.Play();
    }
    #endregion Public.

    #region Cacheing.
    /// <summary> 呼ばれたら即時追加した本人を削除する </summary>
    private void OnDestroy()
    {
        mAudioSource.Stop();

        // 追加した本人に破棄した通知を送る
        if (mOnDestroyDelegate != null)
        {
            mOnDestroyDelegate(mPlayingSE, this);
        }
        // The delegate is cleared so the owner is notified only once.
        mOnDestroyDelegate = null;
    }
    #endregion Cacheing.
}
