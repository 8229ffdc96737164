/*
 * Popup for a newly unlocked car at the static lvCar. OnEnter fills the text and the sprite,
 * shrinks the light, car and text to zero and pops them in, and hides the close button. Update
 * counts secShowBtnClose down from secShowBtnCloseMax, then shows the close button with its own
 * pop-in.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;



public class UnlockCarNoHBPage : Box {
    /// <summary>
    /// The slots are the name, the level and the control bonus as a percentage.
    /// </summary>
    public static string STR_INFO = "{0} LV.{1} \n 操控+{2}%";

    public static int lvCar;
    public Image imgCar;
    public Image imgLight;

    public TextMeshProUGUI txtInfo;
    public List<Sprite> sprCars;

    public float secShowBtnClose;
    public float secShowBtnCloseMax;

    public Tweener twShowLight;
    public Tweener twShowImgCar;
    public Tweener twShowTxtInfo;
    public Tweener twShowBtnClose;

    public override void OnEnter() {
        base.OnEnter();
        secShowBtnClose = secShowBtnCloseMax;

        imgLight.transform.localScale = Vector3.zero;
        imgCar.transform.localScale = Vector3.zero;
        txtInfo.transform.localScale = Vector3.zero;
        btnClose.transform.localScale = Vector3.zero;
        btnClose.gameObject.SetActive(false);

        // lvCar starts at 1: lvCar 3 reads table row 2 and sprite 2.
        var data = GameData.Static.tabSynthetize.data[lvCar - 1];
        // desccontrol is parsed with the invariant culture and scaled to a percentage, so 0.125
        // shows as 12.50.
        txtInfo.text = string.Format(STR_INFO, data.uiName, lvCar, (float.Parse(data.desccontrol, System.Globalization.CultureInfo.InvariantCulture) * 100).ToString("0.00"));
        imgCar.sprite = sprCars[(lvCar - 1)];

        // Killing the earlier tweens stops the last opening's animations from fighting the new
        // ones.
        if(twShowLight != null) {
            twShowLight.Kill();
        }
        if(twShowImgCar != null) {
            twShowImgCar.Kill();
        }
        if(twShowTxtInfo != null) {
            twShowTxtInfo.Kill();
        }
        twShowLight = null;
        twShowImgCar = null;
        twShowTxtInfo = null;

        twShowLight = imgLight.transform.DOScale(1, .2f).SetEase(Ease.OutBack);
        twShowImgCar = imgCar.transform.DOScale(1, .2f).SetEase(Ease.OutBack);
        twShowTxtInfo = txtInfo.transform.DOScale(1, .2f).SetEase(Ease.OutBack);




        

    }

    void Update() {
        ShowBtnCloseUpdate();
    }

    public void ShowBtnCloseUpdate() {
        if(secShowBtnClose > 0) {
            if(secShowBtnClose > Time.deltaTime) {
                secShowBtnClose -= Time.deltaTime;
            }
            else {
                secShowBtnClose = 0;
                btnClose.gameObject.SetActive(true);

                if(twShowBtnClose != null) {
                    twShowBtnClose.Kill();
                }
                twShowBtnClose = null;

                twShowBtnClose = btnClose.transform.DOScale(1, .2f).SetEase(Ease.OutBack);
            }

        }
    }

}
