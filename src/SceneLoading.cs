/*
 * Loads nameNextScene in the background with activation held back. While Unity reports progress
 * below 0.9 the bar stays at a fixed 20%. Once loading is done it waits one real-time second,
 * tweens the bar to full while updating the percent text, and then lets the scene activate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class SceneLoading : MonoBehaviour
{
	public string nameNextScene;

    public float valLoad;
    public Image imgProgress;
    public TextMeshProUGUI textLoading;
    AsyncOperation async;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(LoadScene());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator LoadScene()
    {
        //异步，而且下面要加上 && !async.isDone
        async = SceneManager.LoadSceneAsync(nameNextScene);
        //禁止跳转场景
        async.allowSceneActivation = false;
        // Real-time seconds, so the wait still runs when Time.timeScale is 0.
        WaitForSecondsRealtime delay = new WaitForSecondsRealtime(1f);
        // With activation held, progress stops at 0.9 and isDone turns true only after
        // allowSceneActivation is set.
        while (!async.isDone)
        {
            // //咱们的上限不是1，为1时表示加载完毕可以进行跳转场景了
            if (async.progress < 0.9f)
            {
                valLoad = async.progress;
                // The shown value is fixed at 20% during loading; valLoad keeps the real progress.
                imgProgress.fillAmount = 20f/100f;
                textLoading.text = string.Format("{0}%", (int)(20));
            }
            else
            {
                valLoad = 1;
                yield return delay;
                // The text follows the fill each update, e.g. a fill of 0.734 shows "73%".
                imgProgress.DOFillAmount(1f, 0.5f)
                    .OnUpdate(() => { textLoading.text = string.Format("{0}%", (int)(imgProgress.fillAmount*100)); })
                    .OnComplete(() => { textLoading.text = string.Format("{0}%", (int)(100)); async.allowSceneActivation = true; });
            }
            yield return null;
        }
    }
}
