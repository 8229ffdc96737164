/*
 * Runs the guide box shown before a game: an endless timer flips the hint every 1.5 s, toggling
 * the text labels, mirroring the car and pulsing the hand and circle. The start button appears
 * after a delay or at once, depending on type. Once hidden, the box pushes the game page and loads
 * the scene, saving new-player state on the first-run variant.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BoxGuide : Box
{
    public enum Type
    {
        First,
        Again
    }
    public Type type;
    public float secShowBtnStartMax;
    public GameObject goTextR;
    public GameObject goTextL;
    public GameObject goHandParent;
    public GameObject goHand;
    public GameObject goCircle;
    public Transform car;
    public Transform btnStart;
    public override void OnStart()
    {
        base.OnStart();
        int x = 0;
        // Dummy tween used as an endless 1.5 s timer; each loop flips the hint direction once, so
        // ChangeDir runs every 1.5 s until the box is destroyed.
        DOTween.To(() => x, value => x = value, 1, 1.5f).SetLoops(-1, LoopType.Restart).SetLink(gameObject).OnStepComplete(() =>
        {
            ChangeDir();
        });
        switch (type)
        {
            case Type.First:
                int y = 0;
                // A second dummy tween serves as a one-shot delay of secShowBtnStartMax seconds,
                // after which the start button grows to full size in 0.2 s.
                DOTween.To(() => y, value => y = value, 1, secShowBtnStartMax).OnComplete(() =>
                {
                    btnStart.DOScale(Vector3.one, 0.2f);
                });
                break;
            case Type.Again:
                btnStart.transform.localScale = Vector3.one;
                break;
            default:
                break;
        }
    }

    public void ChangeDir()
    {
        // The texts snap to full size before shrinking to 0.8, so each flip plays a short pop
        // however the last tween ended.
        goTextL.transform.localScale = Vector3.one;
        goTextR.transform.localScale = Vector3.one;

        goTextL.transform.DOScale(Vector3.one * 0.8f, 0.15f);
        goTextR.transform.DOScale(Vector3.one * 0.8f, 0.15f);

        goTextL.SetActive(!goTextL.activeSelf);
        goTextR.SetActive(!goTextR.activeSelf);

        // The exact-equality test works because the 0.15 s and 0.3 s tweens finish well inside the
        // 1.5 s period, so at each flip the hand rests at 1 or 0.8 and alternates; the circle
        // alternates between 1 and 0 the same way.
        if(goHand.transform.localScale == Vector3.one)
        {
            goHand.transform.DOScale(Vector3.one * 0.8f, 0.15f);
        }
        else
        {
            goHand.transform.DOScale(Vector3.one, 0.3f);
        }

        if(goCircle.transform.localScale == Vector3.one)
            goCircle.transform.DOScale(Vector3.zero, 0.3f);
        else
            goCircle.transform.DOScale(Vector3.one, 0.1f);

        // Negating only x mirrors the car horizontally, so it faces the other way on each flip.
        car.localScale = new Vector3(-car.localScale.x, car.localScale.y, car.localScale.z);
    }

    public override void AfterHide()
    {
        base.AfterHide();
        switch (type)
        {
            case Type.First:
                GameData.Dynamic.SaveNewPlayer();
                SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.GAME_PAGE, true);
                GameManager.Instance.LoadScene();
                break;
            case Type.Again:
                SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.GAME_PAGE, true);
                GameManager.Instance.LoadScene();
                break;
            default:
                break;
        }

        if (GameAwake.Instance.KeyAd)
        {
            // The saved counter limits point_start_game to one report per player across sessions.
            if (GameData.Dynamic.UM.data.point_start_game == 0)
            {
                AdControl.Instance.RecordEvent("point_start_game", "1");
                GameData.Dynamic.UM.data.point_start_game++;
                GameData.Dynamic.UM.SaveUM();
            }
        }
    }
}
