/*
 * Boots the game in Awake: it initialises the WeChat helper, GameData and UIRoot in that order,
 * then applies the frame rate and keeps the screen awake. StartSaveTime starts the periodic save
 * only once.
 */
using UnityEngine;

public class GameAwake : MonoBehaviour
{
    public static GameAwake Instance;

    public bool KeyAd;
    /// <summary>
    /// 设置最大帧率
    /// </summary>
    public int frameMax;

    public Coroutine coroutineSaveTime;

    private void Awake()
    {
        Instance = this;
        WeChat_AndroidHelps.AutoInit();
        GameData.Init();
        UIRoot.Instance.OnInit();

        // 设置帧率.若设置为默认值-1.则默认帧率视使用设备而定
        Application.targetFrameRate = frameMax;
        Screen.sleepTimeout = -1; //设置常亮
    }

    public void StartSaveTime()
    {
        if (coroutineSaveTime == null)
        {
            coroutineSaveTime = CoroutineManager.Instance.StartCoroutineSaveTime();
        }
    }
}
