/*
 * Runs a timed red-envelope rain. After a two-second intro, fifty copies of a template drop are
 * spawned above the screen at 0.2-second intervals, and each one falls on its own tween while a
 * ten-second countdown and a caught count are shown. When spawning ends, the drops that are left
 * are destroyed. If anything was caught, a random reward is credited and the reward panel is
 * opened; otherwise the previous panel is restored.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 自定义类：红包雨
/// </summary>
public class RainHB : MonoBehaviour
{
    /// <summary>
    /// Kept so Stop can kill the fall before it completes and destroys the drop.
    /// </summary>
    public DG.Tweening.Tween hbTween;
    private void Start()
    {
        // Falls from wherever the spawner placed it to 200 pixels below the bottom edge; the int
        // overload of Random.Range gives a duration of either 3 or 4 seconds.
        hbTween = GetComponent<RectTransform>().
              DOAnchorPosY(-Screen.height / 2-200, Random.Range(3, 5), false).SetEase(Ease.Linear).
              OnComplete(() => { Destroy(gameObject); });
    }
    public void Stop()
    {
        hbTween.Kill();
        GetComponent<Image>().enabled=false;
        // Hides only the image and keeps the object alive, so its child particle effect can still
        // play.
        GetComponentInChildren<ParticleSystem>().Play();
    }
}
/// <summary>
/// 自定义类：红包雨界面
/// </summary>
public class HBRainPage : BasePanel
{
    public GameObject gamePage;
    /// <summary>
    /// Seconds left on the displayed countdown; set to 10 in OnEnter, matching 50 spawns at 0.2
    /// seconds each.
    /// </summary>
    public float gameTime;
    /// <summary>
    /// Child 0 is the inactive template that gets cloned; clones are added after it.
    /// </summary>
    public Transform hbs;
    public Button backBtn;
    /// <summary>
    /// 红包的数额
    /// </summary>
    public float hbCoinnum;
    public int getHbNum;
    public Transform begain;


    protected override void Awake()
    {
        base.Awake();

    }
    public IEnumerator ShowBtn()
    {
        yield return new WaitForSeconds(4);
        backBtn.gameObject.SetActive(true);
    }
    public override void OnEnter()
    {
        base.OnEnter();
        gameTime = 10;
        getHbNum = 0;
        gamePage.SetActive(false);
        begain.gameObject.SetActive(true);
        // The intro object stays visible for two seconds before StartHB swaps in the game page.
        Invoke("StartHB", 2);
    }
    public override void OnExit()
    {
        base.OnExit();
    }
    public void Update()
    {
        if (gamePage.activeSelf)
        {
            gameTime -= Time.deltaTime;
            gamePage.transform.GetChild(2).GetComponent<Text>().text = "倒计时" + Mathf.CeilToInt(gameTime).ToString() + "秒";
            // CeilToInt rounds up, so 9.2 seconds left shows 10; once the value reaches zero or
            // below, the label is pinned at 0 instead of going negative.
            if (Mathf.CeilToInt(gameTime) <= 0)
            {
                gamePage.transform.GetChild(2).GetComponent<Text>().text = "倒计时" + 0 + "秒";
            }
            gamePage.transform.GetChild(3).GetComponent<Text>().text = "已经接到" + getHbNum + "个红包";
        }
    }

    public  void StartHB()
    {
        begain.transform.gameObject.SetActive(false);
        gamePage.SetActive(true);
        StartCoroutine(StartHBRain());
    }
    public IEnumerator StartHBRain()
    {
        GameObject obj = hbs.GetChild(0).gameObject;
        int RangeNum = 50;
        for (int i = 0; i < RangeNum; i++)
        {
            yield return new WaitForSeconds(0.2f);
            GameObject go = Instantiate(obj, hbs);
            go.SetActive(true);
            // The X value is an int in [-w/2+200, w/2-200), which keeps drops 200 pixels in from
            // each side; Y starts 200 pixels above the top edge.
            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(Random.Range(-Screen.width / 2 + 200, Screen.width / 2-200), Screen.height/2+200);
        }
        // Starts at 1 so the template at index 0 survives for the next round; drops still falling
        // at this point are destroyed.
        for (int i = 1; i < hbs.childCount; i++)
        {
            Destroy(hbs.GetChild(i).gameObject);
        }
        // With no catches nothing is credited and the UI returns to the previous panel.
        if (getHbNum > 0)
        {
        UpdateUI();
        UIManager.Instance.PushPanel(UIPanelType.GETMONEY_PAGE,true);
        }
        else {
                UIManager.Instance.BackToLastPanel();
        }
    }

    public void AddHbNum()
    {
        getHbNum += 1;
    }

    public void UpdateUI()
    {
        if (getHbNum == 0)
        {
            hbCoinnum =  0;
        }
        else
        {

            // Halved, rounded to two places, and given a floor of 0.01. For example, a raw 0.004
            // becomes 0.002, rounds to 0, and is raised to 0.01.
            hbCoinnum = (float)GameData.Dynamic.RandomHB()/2f;
            hbCoinnum = (float)System.Math.Round(hbCoinnum, 2);
            if (hbCoinnum<0.01f)
            {
                hbCoinnum = 0.01f;
            }
            GetMoneyPage.hbNum = hbCoinnum;
        }
        GetMoneyPage.typeQuit = UIPanelType.START_PAGE;
        // Configures the reward panel before StartHBRain pushes it, so only btn2Play stays
        // visible.
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnBack.gameObject.SetActive(false);
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnSuper.gameObject.SetActive(false);
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnDouble.gameObject.SetActive(false);
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnGetCash.gameObject.SetActive(false);
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btn2Play.gameObject.SetActive(true);
        // The amount is added to the saved total here, before the player does anything on the
        // panel.
        GameData.Dynamic.HB += hbCoinnum;
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().SetText("红包雨红包");
        
    }
}
