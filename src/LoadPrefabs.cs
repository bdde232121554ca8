/*
 * Holds name-keyed lists of prefabs, audio clips and particle prefabs filled in the Inspector,
 * reached through a static Instance that survives scene loads. Each lookup returns the first entry
 * whose name matches exactly, or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemInfo
{
    public string name;
    public GameObject obj;
}
[Serializable]
public class AudioInfo
{
    public string name;
    public AudioClip audio;
}
[Serializable]
public class Particle
{
    public string name;
    public GameObject obj;
}
public class LoadPrefabs : MonoBehaviour
{
    [SerializeField]
    public List<ItemInfo> Items = new List<ItemInfo>(); 
    
    [SerializeField]
    public List<AudioInfo> Audios = new List<AudioInfo>(); 
    
    [SerializeField]
    public List<Particle> Particle = new List<Particle>(); 
    
    public static LoadPrefabs Instance;

    private void Awake()
    {
        // The first instance claims the singleton and is kept across scenes; a later one destroys
        // only this component, so its GameObject stays in the scene.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
            Destroy(this);
    }

    public GameObject GetGameObjectByKey(string key)
    {
        var info = this.Items.Find(info => info.name == key);

        return info != null ? info.obj : null;
    }

    public AudioClip GetAudioByKey(string key)
    {
        var info = Audios.Find(info => info.name == key);

        return info != null ? info.audio : null;
    }
    
    public GameObject GetParticleByKey(string key)
    {
        var info = this.Particle.Find(info => info.name == key);

        return info != null ? info.obj : null;
    }
}
