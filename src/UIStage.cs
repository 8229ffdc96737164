/*
 * Switches which car model under CarsModel is active, and counts down an airdrop timer each frame.
 * Init finds the model parent and starts a random countdown. The timer stands still while
 * keyNewPlayer is positive or while the airdrop is showing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;



public class UIStage : MonoBehaviour {
    public float secAirdrop;
    public float secAirdropMax;
    public Button btn2ChooseCar;

    public Transform fatherModels;

    public GameObject goIconDoubleReward;

    void Start() {
        btn2ChooseCar.onClick.AddListener(ShowChooseCar);

    }

    public Airdrop airdrop;
    public void Init() {

        fatherModels = GameObject.Find("CarsModel").transform;

        // Integer Random.Range excludes the upper bound, so the countdown lasts 60 to 89 seconds.
        secAirdropMax = UnityEngine.Random.Range(60, 90);
        secAirdrop = secAirdropMax;

    }
    public void ShowDoubleReward() {

        goIconDoubleReward.SetActive(true);
    }

    public void HideDoubleReward() {

        goIconDoubleReward.SetActive(false);
    }

    public void RefreshStage(int index) {
        // The loop stops before the last child, which it never toggles; index matches the child
        // order.
        for(int i = 0; i < fatherModels.childCount - 1; i++) {
            fatherModels.GetChild(i).gameObject.SetActive(index == i);
        }
    }

    public void ShowChooseCar() {

        VoiceManager.Instance.PlayClick();
        SingleMonoBehaviour<UIManager>.Instance.PushPanel(UIPanelType.CHOOSE_PAGE);
    }

    public void StartAirdorpTiming() {
        secAirdropMax = UnityEngine.Random.Range(60, 90);
        secAirdrop = secAirdropMax;

    }


    void Update() {
        AirdropUpdate();
    }

    public void AirdropUpdate() {

        if(GameData.Dynamic.keyNewPlayer > 0) {
            return;
        }

        if(airdrop.gameObject.activeSelf) {
            return;
        }

        // Once the timer reaches zero it stays there until StartAirdorpTiming sets it again.
        if(secAirdrop > 0) {
            if(secAirdrop > Time.deltaTime) {
                secAirdrop -= Time.deltaTime;
            }
            else {
                airdrop.Show();
                secAirdrop = 0;
            }
        }
    }

}
