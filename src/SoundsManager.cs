/*
 * Plays the game's sounds by name while the sound option is on, after an optional delay, and stops
 * them, after an optional fade; the sounds playing are kept by name.
 */
using System.Collections;
using System.Collections.Generic;
using IxnoTec.Lib;
using UnityEngine;

public class SoundsManager : MonoSingleton<SoundsManager>
{
    private readonly HashSet<string> _playing = new HashSet<string>();

    public void PlaySound(string soundName, float delay = 0f)
    {
        if (!GamePrefs.Sound)
        {
            return;
        }
        if (delay > 0f)
        {
            StartCoroutine(PlayDelayed(soundName, delay));
            return;
        }
        _playing.Add(soundName);
    }

    public void StopSound(string soundName, float fade = 0f)
    {
        if (fade > 0f)
        {
            StartCoroutine(StopFaded(soundName, fade));
            return;
        }
        _playing.Remove(soundName);
    }

    private IEnumerator PlayDelayed(string soundName, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlaySound(soundName);
    }

    private IEnumerator StopFaded(string soundName, float fade)
    {
        yield return new WaitForSeconds(fade);
        _playing.Remove(soundName);
    }
}
