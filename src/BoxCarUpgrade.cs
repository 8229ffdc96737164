/*
 * Offers a one-level upgrade for the car held in the static car field, which must be set before
 * the panel opens. Show fills in the sprites and names for the current and next level, then plays
 * the popup animation. Upgrading goes through a rewarded ad when KeyAd is on, otherwise straight
 * to UpgradeOK. UpgradeOK raises the level and leaves the panel. Both UpgradeOK and AfterHide
 * reset the start page's secShowUpCarLVBox to its maximum.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoxCarUpgrade : Box
{
    public static UICarParking car;
    public Image imgOldCar;
    public Image imgNewCar;
    public TextMeshProUGUI textOldCarName;
    public TextMeshProUGUI textOldCarLv;
    public TextMeshProUGUI textNewCarName;
    public TextMeshProUGUI textNewCarLv;
    public Button btnUpgrade;

    public List<Sprite> sprCar;

    // Start is called before the first frame update
    public override void OnStart()
    {
        base.OnStart();
        btnUpgrade.onClick.AddListener(Upgrade);
    }

    public void SetInfo() {
        if (null == car) {
            return;
        }

        // Sprites and table rows are indexed by level minus one. A car at LV 3 uses sprCar[2] and
        // sprCar[3], so each list needs an entry past the current level.
        imgOldCar.sprite = sprCar[car.LV - 1];
        imgNewCar.sprite = sprCar[car.LV-1 + 1];

        textOldCarName.text = GameData.Static.tabSynthetize.data[car.LV - 1].uiName;
        textOldCarLv.text = "Lv." + car.LV;

        textNewCarName.text = GameData.Static.tabSynthetize.data[car.LV].uiName;
        textNewCarLv.text = "Lv." + (car.LV+1);
    }

    public override void Show()
    {
        // SetInfo runs before base.Show so the texts and sprites are filled in before the tweens
        // start.
        SetInfo();
        base.Show();
        if (GameAwake.Instance.KeyAd) {
            AdControl.Instance.RecordEvent("free_upgrade_show", string.Concat(car.LV,"-",(car.LV + 1)));
            GameData.Dynamic.UM.data.free_upgrade_show++;
            GameData.Dynamic.UM.SaveUM();
        }
    }

    public override void AfterShow()
    {
        base.AfterShow();
    }

    public override void AfterHide()
    {
        base.AfterHide();
        UIFPBottom bottom = UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).bottom;
        // Gets the same reset as UpgradeOK, so closing the popup with or without upgrading leaves
        // secShowUpCarLVBox at secShowUpCarLVBoxMax.
        bottom.secShowUpCarLVBox = bottom.secShowUpCarLVBoxMax;
    }

    public void Upgrade() {
        if (GameAwake.Instance.KeyAd)
        {
            AdControl.Instance.ShowRwAd("upgrade_free_videdo", UpgradeOK, null, null);
        }
        else
        {
            UpgradeOK();
        }
    }

    public void UpgradeOK() {

        if (null != car) {
            ///车升一级
            car.LVUp();
        }
        UIFPBottom bottom = UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).bottom;
        bottom.secShowUpCarLVBox = bottom.secShowUpCarLVBoxMax;
        // Leaves through BackToLastPanel directly, without Hide's scale and fade tweens.
        UIManager.Instance.BackToLastPanel();

        if (GameAwake.Instance.KeyAd) {
            // Runs after LVUp, so LV-1 and LV name the old and new levels, e.g. "3-4" after
            // upgrading from 3.
            AdControl.Instance.RecordEvent("free_upgrade", string.Concat((car.LV-1), "-", (car.LV)));
            GameData.Dynamic.UM.data.free_upgrade++;
            GameData.Dynamic.UM.SaveUM();
        }
    }
}
