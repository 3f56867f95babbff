/*
 * Holds three AudioSource channels for music, ambient effects and dialogue, found among this
 * object's children in Awake and routed each to its matching mixer group, so other code can play
 * through bgm, sound and talk.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundMgr : MonoBehaviour {

    // 主混合器
    public AudioMixerGroup mainMixer;

    // 背景混合器
    public AudioMixerGroup bmgMixer;

    // 音效混合器
    public AudioMixerGroup seMixer;

    // 对话混合器
    public AudioMixerGroup talkMixer;

    // 背景音乐
    public AudioSource bgm { get; private set; }

    // 环境声音
    public AudioSource sound { get; private set; }

    // 对话
    public AudioSource talk { get; private set; }

    private void Awake()
    {
        // The children must be named exactly BGM, Sound and Talk and must carry an AudioSource;
        // mainMixer is not given to any of them here.
        Transform a = transform;
        // 初始化背景音乐
        bgm = a.Find("BGM").GetComponent<AudioSource>();
        bgm.outputAudioMixerGroup = bmgMixer;
        
        // 初始化声音
        sound = a.Find("Sound").GetComponent<AudioSource>();
        sound.outputAudioMixerGroup = seMixer;
        
        // 初始化对话声音
        talk = a.Find("Talk").GetComponent<AudioSource>();
        talk.outputAudioMixerGroup = talkMixer;
    }
}
