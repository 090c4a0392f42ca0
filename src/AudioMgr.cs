using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the dungeon's BGM and the sound effects asked for during a frame.
/// </summary>
public class AudioMgr : SingletonMonoBehaviour<AudioMgr>
{
    [Tooltip("BGM用AudioSource"), SerializeField]
    public AudioSource bgmSrc;
    [Tooltip("効果音用AudioSource"), SerializeField]
    public AudioSource sfxSrc;
    [Tooltip("BGM(ダンジョン番号順)"), SerializeField]
    public List<AudioClip> bgmClips = new List<AudioClip>();
    [Tooltip("効果音(SfxType順)"), SerializeField]
    public List<AudioClip> sfxClips = new List<AudioClip>();

    private List<SfxType> sfxQueue = new List<SfxType>();

    /// <summary>
    /// isRestart false keeps the BGM going when the same one is already playing.
    /// </summary>
    public void playBGM(int bgmID, bool isRestart)
    {
        var tClip = bgmClips[bgmID];
        if (!isRestart && bgmSrc.isPlaying && bgmSrc.clip == tClip) return;

        bgmSrc.clip = tClip;
        bgmSrc.loop = true;
        bgmSrc.Play();
    }

    /// <summary>
    /// The sound plays at the end of the frame; with isUnique it plays once however often it is
    /// asked for in that frame.
    /// </summary>
    public void requestSfx(SfxType sfx, bool isUnique)
    {
        if (isUnique && sfxQueue.Contains(sfx)) return;
        sfxQueue.Add(sfx);
    }

    void Update()
    {
        for (int i = 0; i < sfxQueue.Count; i++)
        {
            sfxSrc.PlayOneShot(sfxClips[(int)sfxQueue[i]]);
        }
        sfxQueue.Clear();
    }
}
