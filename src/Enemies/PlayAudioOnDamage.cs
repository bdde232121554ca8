/*
 * On each damage event from the sibling Health, plays a random clip from audioClips. It uses the
 * assigned AudioSource, or the one on this object if none is set.
 */
using System.Collections.Generic;
using Health;
using UnityEngine;

namespace Enemies
{
    [RequireComponent(typeof(AudioSource))]
    public class PlayAudioOnDamage : MonoBehaviour
    {
        [SerializeField]
        private List<AudioClip> audioClips;
        
        private Health.Health _health;
        
        [Header("Will try to assign it myself")]
        [SerializeField]
        private AudioSource audioSource;

        private void Start()
        {
            _health = GetComponent<Health.Health>();

            if (audioSource == null) audioSource = GetComponent<AudioSource>();
            
            _health.OnDamage += _ => OnDamage();
        }

        private void OnDamage()
        {
            // The int overload of Random.Range excludes the upper bound, so any index from 0 to
            // Count-1 can be picked.
            audioSource.PlayOneShot(audioClips[Random.Range(0, audioClips.Count)]);
        }
    }
}
