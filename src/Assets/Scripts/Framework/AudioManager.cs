/*
 * Creates one AudioManager on first access and keeps it across scene loads, and it plays clips
 * loaded from Resources by path. Each play gets its own AudioSource on the manager's object,
 * tracked as a channel in an effects list or a music list. Update reaps finished channels every
 * frame by stopping them, destroying their sources and removing them. Delayed effects are flagged
 * as waiting so they are not reaped before they start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    class Channel
    {
        public string path;
        public string id;
        public AudioSource source;
        public bool waiting;
    }

    static AudioManager s_instance;

    public static AudioManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<AudioManager>();
                // A stored "audio" value of 1, which is also the default, unmutes. Any other value
                // sets the global volume to 0.
                AudioListener.volume = PlayerPrefs.GetInt("audio", 1) == 1 ? 1 : 0;
            }
            return s_instance;
        }
    }

    List<Channel> m_effects = new List<Channel>();
    List<Channel> m_musics = new List<Channel>();

    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
    {
        // Effects never loop, so they are reaped once their clip ends.
        Channel ch = CreateChannel(path, volume, false);
        m_effects.Add(ch);
        if (delay > 0)
        {
            ch.waiting = true;
            StartCoroutine(PlayDelay(ch, delay));
        }
        else
        {
            ch.source.Play();
        }
    }

    public void StopSoundEffect(string path)
    {
        StopChannels(m_effects, (ch) => ch.path == path);
    }

    public string PlayMusic(string path, float volume = 1f, bool loop = false)
    {
        Channel ch = CreateChannel(path, volume, loop);
        // The GUID lets a caller stop one music track, while StopMusicByPath stops every track
        // with that path.
        ch.id = System.Guid.NewGuid().ToString();
        m_musics.Add(ch);
        ch.source.Play();
        return ch.id;
    }

    public void StopMusicByGUID(string id)
    {
        StopChannels(m_musics, (ch) => ch.id == id);
    }

    public void StopMusicByPath(string path)
    {
        StopChannels(m_musics, (ch) => ch.path == path);
    }

    public void StopAll()
    {
        // Pending delays are cancelled first, so no coroutine tries to start a source that is
        // about to be destroyed.
        StopAllCoroutines();
        StopChannels(m_effects, (ch) => true);
        StopChannels(m_musics, (ch) => true);
    }

    Channel CreateChannel(string path, float volume, bool loop)
    {
        Channel ch = new Channel();
        ch.path = path;
        ch.source = gameObject.AddComponent<AudioSource>();
        // A path with no clip leaves the clip null. That source never plays, so Update removes it
        // on the next frame.
        ch.source.clip = Resources.Load<AudioClip>(path);
        ch.source.volume = volume;
        ch.source.loop = loop;
        return ch;
    }

    IEnumerator PlayDelay(Channel ch, float delay)
    {
        yield return new WaitForSeconds(delay);
        // A channel stopped during the delay has waiting cleared and a destroyed source, which
        // compares equal to null, so it is skipped.
        if (ch.waiting && ch.source != null)
        {
            ch.waiting = false;
            ch.source.Play();
        }
    }

    void StopChannels(List<Channel> list, System.Predicate<Channel> match)
    {
        // Walking backwards lets RemoveAt run without skipping the element that follows.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            Channel ch = list[i];
            if (match(ch))
            {
                ch.waiting = false;
                if (ch.source != null)
                {
                    ch.source.Stop();
                    Destroy(ch.source);
                }
                list.RemoveAt(i);
            }
        }
    }

    void Update()
    {
        // Waiting effects are spared, and music is reaped once it stops. A looping track only
        // stops through an explicit stop call.
        StopChannels(m_effects, (ch) => !ch.waiting && (ch.source == null || !ch.source.isPlaying));
        StopChannels(m_musics, (ch) => ch.source == null || !ch.source.isPlaying);
    }
}
