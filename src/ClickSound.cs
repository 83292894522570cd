/*
 * Keeps the first started instance and its AudioSource, so any code can play the click sound while
 * sound is enabled.
 */
using UnityEngine;

/// <summary>
/// Звук клика
/// </summary>
public class ClickSound : MonoBehaviour {
    private static ClickSound instance; 
    private AudioSource source;

    void Start () {
        if(instance != null) return;
        instance = this;
        source = GetComponent<AudioSource>();
    }
    
    public static void play() {
        if(instance && Game.isSound) instance.source.Play();
    }
}
