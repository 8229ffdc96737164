/*
 * Settings box with music and sound toggles. On start it loads both flags from saved data, and
 * each button flips its flag, passes it to VoiceManager, swaps the on/off icons and plays a click.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BoxSetting : Box
{
    public bool keyMusic;
    public bool keySound;
    public Button btnVoice;
    public Button btnSound;
    public GameObject goVoiceOn;
    public GameObject goVoiceOff;
    public GameObject goSoundOn;
    public GameObject goSoundOff;
    public override void OnStart()
    {
        base.OnStart();

        btnVoice.onClick.AddListener(SetMusic);
        btnSound.onClick.AddListener(SetSound);

        Init();
    }

    public void Init()
    {
        // The local copies start from the saved values; later changes go out only through
        // VoiceManager's KeyMusic and KeySound setters.
        keyMusic = GameData.Dynamic.keyMusic;
        keySound = GameData.Dynamic.keySound;
        goVoiceOn.SetActive(keyMusic);
        goVoiceOff.SetActive(!keyMusic);
        goSoundOn.SetActive(keySound);
        goSoundOff.SetActive(!keySound);
    }

    public void SetMusic()
    {
        keyMusic = !keyMusic;

        VoiceManager.Instance.KeyMusic = keyMusic;

        goVoiceOn.SetActive(keyMusic);
        goVoiceOff.SetActive(!keyMusic);

        VoiceManager.Instance.PlayClick();
    }

    public void SetSound()
    {
        keySound = !keySound;

        VoiceManager.Instance.KeySound = keySound;

        goSoundOn.SetActive(keySound);
        goSoundOff.SetActive(!keySound);
        VoiceManager.Instance.PlayClick();
    }

    void Update()
    {

    }
}
