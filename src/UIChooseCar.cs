/*
 * Car selection panel. The stage component holds the browsed index, the texts show that car's
 * level, name and handling bonus, and selecting an unlocked car saves it as the current car and
 * returns to the previous panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIChooseCar : BasePanel
{
    public int index { get { return chooseCarStage.index; } }
    public Text lvText;
    public Text nameText;
    public Text carControlText;
    public Text carLockTip;
    public Button btnBack;
    public Button btnSelect;
    public UIChooseCarStage chooseCarStage;

    protected override void Awake()
    {
        base.Awake();
        btnSelect.onClick.AddListener(SelectCar);
        btnBack.onClick.AddListener(Back);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        chooseCarStage.RefreshUI();
    }

    public override void OnExit()
    {
        base.OnExit();
        // The start page is refreshed on leaving, so a newly selected car shows there.
        SingleMonoBehaviour<UIManager>.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).RefreshUI();
    }

    public void SelectCar()
    {
        VoiceManager.Instance.PlayClick();
        SingleMonoBehaviour<UIManager>.Instance.TFNarrow(btnSelect.transform, 0.9f, 0.05f);
        // Both the UIFP static and the saved data are updated, keeping the start page and the next
        // session in step.
        UIFP.indexCar = index;
        GameData.Dynamic.IndexCar = index;
        GameData.Dynamic.SaveIndexCar();
        SingleMonoBehaviour<UIManager>.Instance.BackToLastPanel();
    }

    public void Back()
    {
        VoiceManager.Instance.PlayClick();
        SingleMonoBehaviour<UIManager>.Instance.BackToLastPanel();
    }

    public void RefreshUI()
    {
        var lv = chooseCarStage.index + 1;

        var content = chooseCarStage.content;


        lvText.text = "Lv." + lv;

        nameText.text = GameData.Static.tabSynthetize.data[lv - 1].uiName;

        // desccontrol is parsed with the invariant culture so a dot decimal reads the same on
        // every locale; "0.15" shows as 15%.
        carControlText.text = "操控+" + (float.Parse(GameData.Static.tabSynthetize.data[lv - 1].desccontrol, System.Globalization.CultureInfo.InvariantCulture) * 100).ToString() + "%";

        // A car counts as unlocked once the player's highest car level reaches it; locked cars
        // show the tip and cannot be selected.
        var isHaveGot = GameData.Dynamic.LVCar >= lv;
        carLockTip.gameObject.SetActive(!isHaveGot);

        btnSelect.interactable = isHaveGot;
    }
}
