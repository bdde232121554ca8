/*
 * Shakes the persistent Cinemachine virtual camera through its Perlin noise amplitude. ShakeCamera
 * sets the amplitude and a timer, and Update lets the amplitude decay each frame. With an abrupt
 * shake the timer counts down at once and the amplitude is cut to zero when it expires. Otherwise
 * the timer only counts once the amplitude has reached zero.
 */
using Cinemachine;
using UnityEngine;

namespace Player
{
    [RequireComponent(typeof(CinemachineVirtualCamera))]
    public class PlayerCam : MonoBehaviour
    {
        public static PlayerCam Instance;

        private CinemachineVirtualCamera _virtualCamera;
        private float _shakeTimer;

        private CinemachineBasicMultiChannelPerlin _noise;

        private bool _stopAbruptly;

        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(this);
            
            _virtualCamera = GetComponent<CinemachineVirtualCamera>();
            _noise = _virtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        }

        public void ShakeCamera(float intensity, float time, bool abrupt = false)
        {
            // A new call replaces any running shake's amplitude, timer and mode.
            _noise.m_AmplitudeGain = intensity;
            _shakeTimer = time;
            _stopAbruptly = abrupt;
        }

        private void Update()
        {
            if (_shakeTimer <= 0)
                return;

            // Without abrupt stop the timer waits while any amplitude is left, so the shake eases
            // out instead of stopping part way.
            if (_stopAbruptly || _noise.m_AmplitudeGain == 0)
                _shakeTimer -= Time.deltaTime;

            // Amplitude eases toward zero each frame.
            _noise.m_AmplitudeGain = Mathf.Lerp(_noise.m_AmplitudeGain, 0, Time.deltaTime);

            // When an abrupt shake's timer expires, whatever amplitude the decay left is dropped
            // to zero at once.
            if (_shakeTimer <= 0 && _stopAbruptly)
            {
                _noise.m_AmplitudeGain = 0f;
            }
        }
    }
}
