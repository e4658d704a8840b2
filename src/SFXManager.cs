/*
 * Plays named sound effects through a fixed pool of AudioSources made in Awake and reached through
 * a static instance. A play takes an idle source or, when forced and none is idle, reuses the
 * oldest active one. A coroutine returns each source to the idle list once its clip has ended.
 * Pause and play act on every active source.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


[Serializable]
public class SoundEffect
{
    public string name;
    public AudioClip sound;
    public float volume = 1;
}


public class SFXManager : MonoBehaviour
{

    public SoundEffect[] sounds;
    /// <summary>
    /// Pool size is read once in Awake, so later changes don't resize the pool.
    /// </summary>
    public int maxActiveSounds = 5;
    Dictionary<string, SoundEffect> _organizedSounds;

    LinkedList<AudioSource> _active;
    LinkedList<AudioSource> _inactive;


    void Awake()
    {
        _active = new LinkedList<AudioSource>();
        _inactive = new LinkedList<AudioSource>();
        for (int i = 0; i < maxActiveSounds; i++)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
            _inactive.AddFirst(source);
            // Sources stay disabled except while a sound is assigned to them.
            source.enabled = false;
        }

        _organizedSounds = new Dictionary<string, SoundEffect>(sounds.Length);
        for (int i = 0; i < sounds.Length; i++)
        {
            // Dictionary.Add throws on a repeated key, so every sound name must be unique.
            _organizedSounds.Add(sounds[i].name, sounds[i]);
        }

        // Static calls need this Awake to have run, because they all go through _instance.
        _instance = this;
    }



    private static SFXManager _instance;
    public static void PlaySound(string name, float delay = 0, float pitchRange = 0, bool force = true)
    {
        // Pitch is drawn from 1 ± pitchRange; a range of 0.1 gives a value from 0.9 to 1.1.
        PlaySoundPitched(name, delay, UnityEngine.Random.Range(1 - pitchRange, 1 + pitchRange), force);
    }

    public static void PlaySoundPitched(string name, float delay = 0, float pitch = 1, bool force = true)
    {
        // A positive delay runs through a coroutine on the instance; zero or less plays at once.
        if (delay > 0)
            _instance.StartCoroutine(_instance.DelayedPlaySound(name, delay, pitch, force));
        else
            _instance.DoPlaySound(name, pitch, force);
    }

    void DoPlaySound(string name, float pitch, bool force)
    {
        // Names not in the table are ignored.
        if (_organizedSounds.ContainsKey(name) == false)
            return;

        LinkedListNode<AudioSource> n;
        if (_inactive.Count != 0)
        {
            n = _inactive.First;
            _inactive.RemoveFirst();
            _active.AddLast(n);
        }
        else
        {
            if (force == false)
                return;
            // With force set, the oldest active source is cut off and moved to the end, so it now
            // counts as the newest.
            n = _active.First;
            _active.RemoveFirst();
            _active.AddLast(n);
        }

        n.Value.enabled = true;
        n.Value.clip = _organizedSounds[name].sound;
        n.Value.volume = _organizedSounds[name].volume;
        n.Value.pitch = pitch;
        n.Value.Play();
        StartCoroutine(WaitForSoundEnd(n, _organizedSounds[name].sound.length));
    }

    public static void PauseAll()
    {
        _instance.DoPauseAll();
    }

    void DoPauseAll()
    {
        LinkedListNode<AudioSource> n = _active.First;
        while (n != null)
        {
            n.Value.Pause();
            n = n.Next;
        }
    }

    public static void PlayAll()
    {
        _instance.DoPlayAll();
    }

    void DoPlayAll()
    {
        LinkedListNode<AudioSource> n = _active.First;
        while (n != null)
        {
            n.Value.Play();
            n = n.Next;
        }
    }

    IEnumerator DelayedPlaySound(string name, float delay, float pitch, bool force)
    {
        yield return new WaitForSeconds(delay);

        DoPlaySound(name, pitch, force);
    }

    IEnumerator WaitForSoundEnd(LinkedListNode<AudioSource> n, float duration)
    {
        // The 0.1 s margin lets playback finish before the check; a source still playing (a lower
        // pitch, a pause, or a newer sound on it) is waited for. The List check skips nodes
        // already reclaimed.
        yield return new WaitForSeconds(duration + 0.1f);

        while (n.Value.isPlaying)
            yield return null;
        if (n.List != _active)
            yield break;
        n.Value.enabled = false;
        _active.Remove(n);
        _inactive.AddLast(n);
    }
}
