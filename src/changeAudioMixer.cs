/*
 * Slider callbacks that write a slider's value into an exposed parameter on an audio mixer, plus a
 * quit handler. SetEfect sends slider P to the Player mixer, and SetPlayer sends slider E to the
 * Soundefect mixer.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
public class changeAudioMixer : MonoBehaviour
{
    public AudioMixer Musik;
    public AudioMixer Player;
    public AudioMixer Soundefect;
    public Slider M;
    public Slider P;
    public Slider E;

    public void SetMusik()
    {
        Musik.SetFloat("MyExposedParam", M.value);
    }
    public void SetEfect()
    {
        
        Player.SetFloat("musicVolEf", P.value);
    }
    public void SetPlayer()
    {
        Soundefect.SetFloat("musicVol", E.value);
    }

    public void OnQuitPressed()
    {
        Application.Quit();
    }
}
