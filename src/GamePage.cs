/*
 * Drives the in-game HUD: on entry it refreshes gold, hides both guide tips and runs a three-step
 * countdown before starting the car. The countdown chains three one-second DOTween tweens of the
 * time field from 3 down to 0. Each step shows one countdown image and replays a shrink pulse, and
 * only the last callback calls Run on the car. Every frame it rewrites the progress text from the
 * game manager's level value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;

public class GamePage : BasePanel
{
    public float time;

    public Image imgGoldBarIcon;
    public TextMeshProUGUI txtGold;
    public TextMeshProUGUI txtProgreee;
    public GameObject goImgsCountdown;
    public GameObject goGuideTip2R;
    public GameObject goGuideTip2L;
    public List<GameObject> imgCountdown;

    public override void OnEnter()
    {
        base.OnEnter();
        OnEnterDo();
        CameraManager.Instance.ShowLightScene();
        VoiceManager.Instance.PlayGameBGM();
    }

    public void OnEnterDo()
    {
        SetGold();
        Set2RTip(false);
        Set2LTip(false);
        StartCountdown();
    }
    public void StartCountdown()
    {
        VoiceManager.Instance.PlayCountdown();
        // time is the tween target. It counts 3 → 2 → 1 → 0 over three nested tweens, and each
        // tween starts only when the previous one completes.
        time = 3;
        goImgsCountdown.SetActive(true);
        imgCountdown[0].SetActive(false);
        imgCountdown[1].SetActive(false);
        // Images are shown in reverse index order: index 2 first, then 1, then 0.
        imgCountdown[2].SetActive(true);
        goImgsCountdown.transform.localScale = Vector3.one;
        // Each step resets the scale to one and shrinks it to half over half a second, giving one
        // pulse per number.
        goImgsCountdown.transform.DOScale(0.5f, 0.5f);
        // SetUpdate(false) keeps the tween on scaled time, so a zero time scale stalls the
        // countdown.
        DOTween.To(() => time, x => time = x, 2, 1).SetUpdate(false).OnComplete(() => 
        {
            VoiceManager.Instance.PlayCountdown();
            imgCountdown[0].SetActive(false);
            imgCountdown[1].SetActive(true);
            imgCountdown[2].SetActive(false);
            goImgsCountdown.transform.localScale = Vector3.one;
            goImgsCountdown.transform.DOScale(0.5f, 0.5f);
            DOTween.To(() => time, x => time = x, 1, 1).SetUpdate(false).OnComplete(() =>
            {
                VoiceManager.Instance.PlayCountdown();
                imgCountdown[0].SetActive(true);
                imgCountdown[1].SetActive(false);
                imgCountdown[2].SetActive(false);
                goImgsCountdown.transform.localScale = Vector3.one;
                goImgsCountdown.transform.DOScale(0.5f, 0.5f);
                DOTween.To(() => time, x => time = x, 0, 1).SetUpdate(false).OnComplete(() =>
                {
                    VoiceManager.Instance.PlayCountdownEnd();
                    imgCountdown[0].SetActive(false);
                    imgCountdown[1].SetActive(false);
                    imgCountdown[2].SetActive(false);
                    // The car starts only here, after the third second has elapsed.
                    GameManager.Instance.tfCar.GetComponent<Car>().Run();
                    goImgsCountdown.SetActive(false);
                });
            });
        });
    }
    public override void OnExit()
    {
        base.OnExit();
        CameraManager.Instance.ShowLightUI();
    }

    public override void OnPause()
    {
        base.OnPause();
    }
    public override void OnResume()
    {
        base.OnResume();
    }
    public void Update()
    {
        // The level value is treated as a fraction: 0.456 becomes 45.6 and prints as 46%. Values
        // outside 0–1 clamp to 0% or 100%.
        var tmpNum= Mathf.Clamp(GameManager.Instance.GetLevelNum() * 100, 0, 100);
        txtProgreee.text =tmpNum.ToString("0") + "%";
    }

    public void Set2RTip(bool b)
    {
        goGuideTip2R.SetActive(b);
    }
    public void Set2LTip(bool b)
    {
        goGuideTip2L.SetActive(b);
    }

    public void SetGold()
    {
        txtGold.text = MathTool.ToFEString(GameData.Dynamic.Gold);
    }
    public void SetTxtProgress(bool b)
    {
        txtProgreee.gameObject.SetActive(b);
    }
}
