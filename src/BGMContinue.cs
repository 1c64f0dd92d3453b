/*
 * On WebGL, restarts the background music when a WeChat audio interruption ends, if it is not
 * already playing.
 */
using UnityEngine;
using WeChatWASM;

public class BGMContinue : MonoBehaviour
{
    public AudioSource bgm;
    void Start()
    {
        if (GameManager.instance.IsWebGL())
        {
            WX.OnAudioInterruptionEnd((x) =>
            {
                Debug.Log("bgm.isPlaying:" + bgm.isPlaying);
                if (!bgm.isPlaying)
                { bgm.Play(); }
            });

        }
    }

}
