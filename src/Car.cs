/*
 * Drives a car that moves automatically and turns between two fixed headings as the player presses
 * and releases the screen. Each press or release starts a rotation tween that briefly speeds up
 * Time.timeScale and grants capped, cooldown-limited drift gold. Frame updates handle the tutorial
 * pauses, input, the gold cooldown, velocity shaping and heading snapping. Physics updates apply
 * motor torque, check the ground and toggle fog. A reactive flag locks rotation and levels the car
 * whenever it leaves the ground. Trigger contacts record revive points or start the win sequence,
 * and a fall of more than 60 units below the spawn height leads to the loss path.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Used both for what the level 1 guide asks for (stateGuide) and for what the player is actually
/// doing (stateTouch); level 1 pauses play while the two differ.
/// </summary>
public enum StateTouch
{
    Touch,
    NoTouch
}

[Serializable]
public class AxleInfo {
    public WheelCollider rightWheel_wc;
    public WheelCollider leftWheel_wc;
    public Transform rightWheel_trans;
    public Transform leftWheel_trans;
    [Header("是否有动力")] public bool motor;
    [Header("是否能够控制转向")] public bool steer;
}
public class Car : MonoBehaviour
{
    /// <summary>
    /// Torque written to every motor wheel collider on each physics step while the car runs.
    /// </summary>
    [Header("车的一些参数")] public float maxMotor=3000;

    private Rigidbody rigi;
    /// <summary>
    /// Filled in the Inspector; MoveUpdate and the win sequence read only the motor flag, and
    /// entries without it get no torque.
    /// </summary>
    public AxleInfo[] axleInfos;

    /// <summary>
    /// stateGuide is the input level 1 requires right now, set by GuideUpdate; stateTouch is
    /// pressed or released, set by InputUpdate.
    /// </summary>
    public StateTouch stateGuide;
    public StateTouch stateTouch;
    public bool win;
    public bool fall;
    public bool isRun;
    /// <summary>
    /// Result of the ground raycast in FloorUpdate; FogUpdate reads it so fog shows only while
    /// grounded.
    /// </summary>
    public bool keyOnFloor;
    //-1 静止 1 提示touch 2提示notouch 6通关
    public int stageGuide;

    //漂移时获得金币
    public int numDriftGetGold;
    /// <summary>
    /// numDriftGetGold counts drift gold awards since Init and stops increasing once it reaches
    /// numDriftGetGoldMax.
    /// </summary>
    public int numDriftGetGoldMax;

    public float hbNum;

    /// <summary>
    /// Cooldown in seconds before another drift can award gold; Drift sets it to secDriftGetGoldMax
    /// and DriftGetGoldUpdate counts it down to exactly zero.
    /// </summary>
    public float secDriftGetGold;
    public float secDriftGetGoldMax;
    /// <summary>
    /// Spawn height captured in Init; LoseUpdate compares against it to detect a fall.
    /// </summary>
    private float yPos;
    /// <summary>
    /// driftTime is the turn tween's duration; clampSpeed and addSpeed are per-second velocity
    /// changes used while turning, read from the car table in Init.
    /// </summary>
    public float driftTime;
    public float clampSpeed;
    public float addSpeed;
    /// <summary>
    /// True when no turn tween is running; ControlAngle snaps the heading only while it is true, so
    /// it never fights the tween, and ControlCentrifugalForce uses it to choose between clamping
    /// and accelerating.
    /// </summary>
    public bool keyStraight=true;

    [Header("调整漂移向前的刚性")]
    public float ForwardStiffness;
    /// <summary>
    /// Ground-lost flag: FloorUpdate writes it each physics step, and the subscription made in
    /// OpenESP acts on it, with IsOpenESP mirroring the value for outside readers.
    /// </summary>
    private ReactiveProperty<bool> mIsOpenESP = new ReactiveProperty<bool>(false);
    public bool IsOpenESP;

    //由最快速度衍生出其他速度
    public float mUltimateValue = 25f;

    /// <summary>
    /// 最后一个速度和现在速度的差值
    /// </summary>
    private float mOffsetValue;
    [Header("重心")]
    public Vector3 massOfCenter;
    public List<Transform> tfWheelsR;
    public MoveDir dir;
    /// <summary>
    /// Handles to running tweens so a new turn or a reset can kill the previous ones before
    /// starting new ones.
    /// </summary>
    private Tween twRotate;
    private Tween twTimeScaleMagnify;
    private Tween twTimeScaleNarrow;
    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// Public and not guarded, so every call spawns another car model and multiplies the scale by
    /// 0.9 again.
    /// </summary>
    public void Init()
    {
        numDriftGetGold = 0;
        secDriftGetGold = 0;
        rigi = GetComponent<Rigidbody>();
        rigi.centerOfMass = massOfCenter;
        // Car prefabs are numbered from 1 while IndexCar starts at 0, so index 0 loads the prefab
        // named 1 under the first child.
        GameObject g = Instantiate(Resources.Load<GameObject>("Prefab/Cars/" + (GameData.Dynamic.IndexCar + 1)), transform.GetChild(0));
        Vector3 v3 = g.transform.position;
        g.transform.position = new Vector3(v3.x, v3.y + 0.15f, v3.z);
        // Taken after the prefab is spawned but from the root transform, so the visual 0.15 lift
        // does not affect fall detection.
        yPos = transform.position.y;
        transform.localScale *= 0.9f;

        tfWheelsR = new List<Transform>();
        foreach (Transform t in GetComponentsInChildren<Transform>())
        {
            // && binds tighter than ||, so this matches names that start with Wheel and end with
            // either R.L or R.R.
            if (t.name.StartsWith("Wheel") && t.name.EndsWith("R.L") || t.name.StartsWith("Wheel") && t.name.EndsWith("R.R"))
            {
                tfWheelsR.Add(t);
            }
        }
        int index = GameData.Dynamic.IndexCar+1;
        
        // The table row is index-1, which is IndexCar again; table values are scaled by 0.01, so a
        // stored 50 becomes 0.5 units per second.
        driftTime = GameData.Static.tabSynthetize.data[index-1].driftTime;
        clampSpeed = GameData.Static.tabSynthetize.data[index-1].clampSpeed*0.01f;
        addSpeed = GameData.Static.tabSynthetize.data[index-1].addSpeed*0.01f;
        // Overwrites the Inspector default of 25, so the top speed comes from the table.
        mUltimateValue = GameData.Static.tabSynthetize.data[index-1].speed;
    }

    //游戏开始
    public void Run()
    {
        // Starts the run along -x at 30 units per second, which matches the -90 degree heading
        // that releasing the screen returns to.
        isRun = true;
        stateGuide = StateTouch.NoTouch;
        stageGuide = 1;
        rigi.velocity = new Vector3(-30, 0, 0);
        foreach (Wheel w in GetComponentsInChildren<Wheel>())
        {
            w.Spin();
        }
        VoiceManager.Instance.PlayCarRun();
        UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).SetTxtProgress(true);
        // Must run after isRun is set; the subscription fires at once with the current flag and
        // afterwards on each change.
        OpenESP();
    }

    private void Update()
    {
        // Called before the isRun and win checks, so a fall still triggers the loss when the car
        // is not running or has already won.
        LoseUpdate();
        if (!isRun)
        {
            return;
        }

        if (win || fall)
        {
            return;
        }
        // Order matters: GuideUpdate sets stateGuide before InputUpdate compares it with
        // stateTouch to pause or resume level 1.
        GuideUpdate();
        InputUpdate();
        DriftGetGoldUpdate();
        if (keyStraight)
        {
            ControlAngle();
        }
        ControlCentrifugalForce();
    }

    public void LoseUpdate()
    {
        // Example: spawned at y = 5, the loss fires once y drops below -55.
        if (yPos - transform.position.y > 60)
        {
            GameLose();
        }
    }

    public void GuideUpdate()
    {
        int l = GameData.Dynamic.Level;
        if (l == 1)
        {
            // The guide asks for no touch below 0.3, touch up to 0.59 and no touch after that; the
            // tip icons are refreshed only in the second and third bands.
            if (GameManager.Instance.GetLevelNum() < 0.3f)
            {
                stateGuide = StateTouch.NoTouch;
            }
            else if (GameManager.Instance.GetLevelNum() < 0.59f)
            {
                stateGuide = StateTouch.Touch;
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE)
                    .Set2LTip(stateGuide == StateTouch.NoTouch);
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE)
                    .Set2RTip(stateGuide == StateTouch.Touch);
            }
            else
            {
                stateGuide = StateTouch.NoTouch;
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE)
                    .Set2LTip(stateGuide == StateTouch.NoTouch);
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE)
                    .Set2RTip(stateGuide == StateTouch.Touch);
            }
        }
    }

    public void InputUpdate()
    {
        // Pressing the screen turns the car to heading 0 (travelling +z) and releasing turns it
        // back to -90 (travelling -x); Drift receives the opposite direction and flips it.
        if (Input.GetMouseButtonDown(0))
        {
            Drift(MoveDir.Forward);
            stateTouch = StateTouch.Touch;
            //控制引导提示状态
            if (GameData.Dynamic.Level <= 5)
            {
                // Press advances the guide from stage 1 to 2 only while the right tip is visible,
                // and release advances it from 2 to 3 only while the left tip is visible; both
                // then hide the tips.
                if (stageGuide == 1)
                {
                    if (UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).goGuideTip2R.activeSelf)
                    {
                        stageGuide++;
                        UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).Set2LTip(false);
                        UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).Set2RTip(false);
                    }
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            Drift(MoveDir.Right);
            stateTouch = StateTouch.NoTouch;
            //控制引导提示状态
            if (GameData.Dynamic.Level <= 5)
            {
                if (stageGuide == 2)
                {
                    if (UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).goGuideTip2L.activeSelf)
                    {
                        stageGuide++;
                        UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).Set2LTip(false);
                        UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).Set2RTip(false);
                    }
                }
            }
        }
        int l = GameData.Dynamic.Level;
        switch (l)
        {
            case 1:
                // Level 1 freezes the game at timeScale 0 until the player's input matches the
                // guide; Update keeps running at scale 0, so input is still polled and play
                // resumes once it matches.
                if (stateTouch == stateGuide)
                {
                    Time.timeScale = 1;
                }
                else
                {
                    Time.timeScale = 0f;
                    VoiceManager.Instance.PauseCar1();
                    VoiceManager.Instance.PauseCar2();
                }
                break;
            case 2:
            case 3:
            case 4:
            case 5:
                break;
            default:
                // Past level 5, the guide tips are hidden every frame.
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).Set2LTip(false);
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).Set2RTip(false);
                break;
        }
    }

    public void DriftGetGoldUpdate()
    {
        if (secDriftGetGold > 0)
        {
            // Clamping to exactly zero instead of going negative matters because Drift grants gold
            // only when the cooldown equals 0.
            if (secDriftGetGold > Time.deltaTime)
            {
                secDriftGetGold-= Time.deltaTime;
            }
            else
            {
                secDriftGetGold = 0;
            }
        }
    }

    private void FixedUpdate()
    {
        // Stops running while Time.timeScale is 0, so torque, ground checks and fog all pause
        // during the level 1 guide freeze.
        MoveUpdate();
        FloorUpdate();
        FogUpdate();
    }

    public void FogUpdate()
    {
        // Fog appears only during a turn while grounded; leaving the ground is handled by
        // FloorUpdate, which stops fog.
        if (keyStraight)
        {
            GameManager.Instance.HideFog();
            return;
        }

        if (!keyOnFloor)
        {
            return;
        }

        GameManager.Instance.ShowFog();
    }

    private void MoveUpdate()
    {
        if (!isRun)
        {
            return;
        }

        if (win || fall)
        {
            return;
        }

        float m = maxMotor;

        foreach (AxleInfo item in axleInfos)
        {
            if (item.motor)
            {
                item.leftWheel_wc.motorTorque = m;
                item.rightWheel_wc.motorTorque = m;
            }
        }
    }

    private void FloorUpdate()
    {
        // The ray starts 0.5 above the pivot and is 1 long, so ground counts only if it lies
        // within 0.5 below the car's origin.
        keyOnFloor = Physics.Raycast(transform.position + new Vector3(0, 0.5f, 0), Vector3.down, 1);
        if (keyOnFloor)
        {
            GameManager.Instance.ShowWheelPrint();
            // ReactiveProperty notifies only when the value changes, so the subscriber runs on
            // landing and take-off rather than every step.
            mIsOpenESP.Value = false;
        }
        else
        {
            GameManager.Instance.HideWheelPrint();
            GameManager.Instance.StopFog();
            mIsOpenESP.Value = true;
        }
    }

    private void OpenESP()
    {
        // AddTo(this) ends the subscription when this GameObject is destroyed, which happens on
        // every loss path.
        mIsOpenESP.Subscribe(value =>
		{
			IsOpenESP = value;
            if (value)
            {
                CorretCar();
            }
            else
            {
                rigi.constraints = ~RigidbodyConstraints.FreezeAll;
            }
        }).AddTo(this);
    }

    private void CorretCar()
    {
        // Locks rotation while airborne and tweens the car to its current yaw with zero pitch and
        // roll over 0.5 s, so it lands level.
        rigi.constraints = RigidbodyConstraints.FreezeRotation;
        var angle = transform.rotation.eulerAngles;
        Vector3 v = new Vector3(0, angle.y, 0);
        transform.DORotate(v,0.5f);
    }

    /// <summary>
    /// Both the heading target and dir are the opposite of the argument: Right gives Forward with
    /// yaw -90, Forward gives Right with yaw 0; any other value keeps the Right default with a zero
    /// target.
    /// </summary>
    private void Drift(MoveDir currentDir)
    {
        VoiceManager.Instance.PlayCarDrift();
        Vector3 target = Vector3.zero;
        MoveDir moveDir = MoveDir.Right;
        if (currentDir == MoveDir.Right)
        {
            moveDir = MoveDir.Forward;
            target = new Vector3(0f, -90f, 0f);
        }
        else if (currentDir == MoveDir.Forward)
        {
            moveDir = MoveDir.Right;
            target = new Vector3(0f, 0f, 0f);
        }

        dir = moveDir;
        keyStraight = false;
        // Killing the old tween means its OnComplete never runs, so keyStraight stays false until
        // the new turn finishes.
        if (twRotate != null)
        {
            twRotate.Kill();
        }
        // The time scale eases up to 1.3 over the first half of driftTime and back to 1 over the
        // second half; completion forces 1 and re-enables heading snapping.
        twRotate = transform.DOLocalRotate(target, driftTime).SetEase(Ease.OutExpo)
        .OnStart(() =>
        {
            if (twTimeScaleMagnify != null)
            {
                twTimeScaleMagnify.Kill();
            }
            twTimeScaleMagnify = null;
            twTimeScaleMagnify = DOTween.To(() =>
                    {
                        return Time.timeScale;
                    },
                    x =>
                    {
                        Time.timeScale = x;
                    }, 1.3f, driftTime / 2).SetEase(Ease.OutExpo)
                .OnComplete(() =>
                {
                    twTimeScaleMagnify = null;
                    if (twTimeScaleNarrow != null)
                    {
                        twTimeScaleNarrow.Kill();
                    }
                    twTimeScaleNarrow = null;
                    twTimeScaleNarrow = DOTween.To(() =>
                        {
                            return Time.timeScale;
                        }, x =>
                        {
                            Time.timeScale = x;
                        }, 1f, driftTime / 2).SetEase(Ease.OutExpo)
                        .OnComplete(() =>
                        {
                            twTimeScaleNarrow = null;
                        });
                });
        })
        .OnComplete(() =>
        {
            Time.timeScale = 1f;
            keyStraight = true;
        });
        //漂移时获得金币(1-5个，不超过最大数)
        if (secDriftGetGold == 0)
        {
            if (numDriftGetGold < numDriftGetGoldMax)
            {
                numDriftGetGold++;
                secDriftGetGold = secDriftGetGoldMax;
                int t = Random.Range(1, 6);//Range要加上6
                // Example: a roll of 3 with a per-second reward of 10 gives 30 gold, added at once
                // before the fly effect plays.
                var num = t * GameData.Dynamic.GetGoldReward1Sce();
                GameData.Dynamic.Gold += num;

                Vector3 formPos = Vector3.zero;
                Vector3 toPos = UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).imgGoldBarIcon.rectTransform.position;
                string labelStr = MathTool.ToFEString((float)num);
                EffectManager.Instance.ShowEffGoldFly(formPos, toPos, labelStr);


                
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).SetGold();
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Triggers are matched by object name only; any other name is ignored.
        switch (other.name)
        {
            case "RevivePoint":
                // Stores the latest checkpoint so GameManager can respawn the car there after a
                // loss.
                GameManager.Instance.tfRevive = other.transform;
                break;
            case "end":
                // Guards against reaching the end twice, since touching the end again would
                // restart timers and the win popup.
                if (win)
                {
                    return;
                }

                win = true;
                GameManager.Instance.StopFog();
                VoiceManager.Instance.StopAsSoundCar1();
                VoiceManager.Instance.StopAsSoundCar2();
                // Enables the end object's first child when the car reaches the end.
                other.transform.GetChild(0).gameObject.SetActive(true);
                foreach (Wheel item in GetComponentsInChildren<Wheel>())
                {
                    item.Stop();
                }
                //禁用提示
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).Set2RTip(false);
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).Set2LTip(false);

                CameraManager.Instance.isWin = true;
                // The camera treats the end as facing left when its yaw is about 180 degrees.
                CameraManager.Instance.isLeft = Mathf.Approximately(other.transform.eulerAngles.y, 180);
                transform.DOLocalRotate(other.transform.eulerAngles, 0.3f);
                TimerManager.Instance.AddTimer("胜利", new Timer(0.3f,()=>
                {
                    VoiceManager.Instance.PlayWin();
                    // Slows the car toward rest: z is lowered and held in 0..20 and x is raised
                    // and held in -20..0; for example v.z = 25 with deltaTime 0.02 becomes 24.9,
                    // then 20.
                    Vector3 v = rigi.velocity;
                    v.z -= (Time.deltaTime * 5.0f);
                    v.z = Mathf.Clamp(v.z, 0f, 20f);
                    v.x += (Time.deltaTime * 5.0f);
                    v.x = Mathf.Clamp(v.x, -20f, 0f);
                    rigi.velocity = v;
                },()=>
                {
                    // Final callback of this timer: stops the car, freezes all motion and removes
                    // motor torque so it stays parked at the end.
                    rigi.velocity = Vector3.zero;
                    rigi.constraints = RigidbodyConstraints.FreezeAll;
                    foreach (AxleInfo item in axleInfos)
                    {
                        if (item.motor)
                        {
                            item.rightWheel_wc.motorTorque = 0f;
                            item.leftWheel_wc.motorTorque = 0f;
                        }
                    }
                }),false);

                //弹出金币
                TimerManager.Instance.AddTimer("弹出金币", new Timer("弹出金币", 1.5f, () =>
                {

                }, () =>
                {
                    BoxWinGetGold.car = this;
                    // Example: a per-second reward of 10 with rateWinGold 2 gives 1200 gold; the
                    // rate then resets to 1 so a multiplier applies to one win only.
                    BoxWinGetGold.numGold = 60 * GameData.Dynamic.GetGoldReward1Sce() * GameManager.Instance.rateWinGold;
                    GameManager.Instance.rateWinGold = 1;
                    UIManager.Instance.PushPanel(UIPanelType.WINGETGOLD_PAGE, true);
                }),false);
                break;
        }
    }

    /// <summary>
    /// Kills both time-scale tweens before forcing the scale to 1, so a running tween cannot
    /// overwrite the reset.
    /// </summary>
    private void ResetTimeScale()
    {
        if (twTimeScaleMagnify != null)
        {
            twTimeScaleMagnify.Kill();
        }
        twTimeScaleMagnify = null;
        if (twTimeScaleNarrow!=null)
        {
            twTimeScaleNarrow.Kill();
        }
        twTimeScaleNarrow = null;
        Time.timeScale = 1f;
    }
    /// <summary>
    /// 游戏胜利处理
    /// </summary>
    public void GameWin()
    {
        Debug.Log("Gamewin");
        ResetTimeScale();
        //新手的安慰奖逻辑
        switch (GameData.Dynamic.Level)
        {
            case 1:
                // Level 1 wins raise the new-player counter and log level1_win once, guarded by
                // its stored counter being zero.
                GameData.Dynamic.keyNewPlayer++;
                GameData.Dynamic.SaveNewPlayer();

                //level1_win
                if (GameAwake.Instance.KeyAd)
                {
                    if (GameData.Dynamic.UM.data.level1_win==0)
                    {
                        AdControl.Instance.RecordEvent("level1_win","1");
                        GameData.Dynamic.UM.data.level1_win++;
                        GameData.Dynamic.UM.SaveUM();
                    }
                }
                break;
            case 2:
                //level2_win
                if (GameAwake.Instance.KeyAd)
                {
                    if (GameData.Dynamic.UM.data.level2_win==0)
                    {
                        AdControl.Instance.RecordEvent("level2_win","1");
                        GameData.Dynamic.UM.data.level2_win++;
                        GameData.Dynamic.UM.SaveUM();
                    }
                }
                break;
        }

        //level_win
        if (GameData.Dynamic.UM.levelWin < GameData.Dynamic.Level)
        {
            GameData.Dynamic.UM.levelWin = GameData.Dynamic.Level;
            GameData.Dynamic.UM.SaveLevelWin();
        }

        //level_win小于当前值
        if (GameAwake.Instance.KeyAd)
        {
            // level_win is logged only when it differs from the last recorded level, so repeated
            // wins of the same level log once in a row.
            if (GameData.Dynamic.UM.data.level_win!=GameData.Dynamic.Level)
            {
                AdControl.Instance.RecordEvent("level_win",""+GameData.Dynamic.Level);
                GameData.Dynamic.UM.data.level_win = GameData.Dynamic.Level;
            }

            GameData.Dynamic.UM.SaveUM();
        }

        // Advances the level before clearing the scene and removing all timers, so no pending win
        // timer runs afterwards.
        GameData.Dynamic.Level++;
        CameraManager.Instance.isWin = false;
        UIManager.Instance.PushPanel(UIPanelType.START_PAGE, true);
        GameManager.Instance.ClearScene();
        TimerManager.Instance.ReMoveAllTimer();
    }

    /// <summary>
    /// 游戏失败处理
    /// </summary>
    public void GameLose()
    {
        ResetTimeScale();
        // Levels 1 to 5 respawn the car with a countdown instead of ending the run; only later
        // levels show the lose page.
        switch (GameData.Dynamic.Level)
        {
            case 1:
                Destroy(gameObject);
                GameManager.Instance.ReviveCar();
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).Set2LTip(false);
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).Set2RTip(false);
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).StartCountdown();

                break;
            case 2:
                Destroy(gameObject);
                GameManager.Instance.ReviveCar();
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).Set2LTip(false);
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).Set2RTip(false);
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).StartCountdown();

                //level2_restartu
                if (GameAwake.Instance.KeyAd)
                {
                    // Every level 2 restart counts toward level2_restartu, while level2_restartp
                    // is logged only the first time.
                    AdControl.Instance.RecordEvent("level2_restartu","1");
                    GameData.Dynamic.UM.data.level2_restartu++;

                    //level2_restartp
                    if (GameData.Dynamic.UM.data.level2_restartp==0)
                    {
                        AdControl.Instance.RecordEvent("level2_restartp","1");
                        GameData.Dynamic.UM.data.level2_restartp++;
                    }

                    GameData.Dynamic.UM.SaveUM();
                }


                break;
            case 3:
            case 4:
            case 5:
                Destroy(gameObject);
                GameManager.Instance.ReviveCar();
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).Set2LTip(false);
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).Set2RTip(false);
                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).StartCountdown();
                //level_restartu level_restartp

                if (GameAwake.Instance.KeyAd)
                {
                    AdControl.Instance.RecordEvent("level_restartu",""+GameData.Dynamic.Level);
                    GameData.Dynamic.UM.data.level_restartu++;
                    // level_restartp fires only when the level differs from the last one logged,
                    // while level_restartu counts every restart.
                    if (GameData.Dynamic.UM.data.level_restartp!=GameData.Dynamic.Level)
                    {
                        AdControl.Instance.RecordEvent("level_restartp",""+GameData.Dynamic.Level);
                        GameData.Dynamic.UM.data.level_restartp=GameData.Dynamic.Level;
                    }
                    GameData.Dynamic.UM.SaveUM();
                }



                break;
            default:
                //level_seq
                AdControl.Instance.RecordEvent("level_seq",""+GameData.Dynamic.Level);
                //level_fail
                if (GameData.Dynamic.UM.levelFail<GameData.Dynamic.Level)
                {
                    GameData.Dynamic.UM.levelFail = GameData.Dynamic.Level;
                    AdControl.Instance.RecordEvent("level_fail",""+GameData.Dynamic.UM.levelFail);
                    GameData.Dynamic.UM.SaveLevelFail();
                }

                isRun = false;
                VoiceManager.Instance.StopAsSoundCar1();
                VoiceManager.Instance.StopAsSoundCar2();
                CameraManager.Instance.isWin = false;
                Destroy(gameObject);

                UIManager.Instance.FindPanle<GamePage>(UIPanelType.GAME_PAGE).SetTxtProgress(false);

                if (GameData.Dynamic.Level == 2)
                {
                    GameManager.Instance.keyHasRevive = true;
                }
                UIManager.Instance.PushPanel(UIPanelType.LOSE_PAGE);

                //level_failu, level_failp
                if (GameAwake.Instance.KeyAd)
                {
                    AdControl.Instance.RecordEvent("level_failu",""+GameData.Dynamic.Level);
                    GameData.Dynamic.UM.data.level_failu++;
                    if (GameData.Dynamic.UM.data.level_failp!=GameData.Dynamic.Level)
                    {
                        AdControl.Instance.RecordEvent("level_failp",""+GameData.Dynamic.Level);
                        GameData.Dynamic.UM.data.level_failp = GameData.Dynamic.Level;
                    }
                    GameData.Dynamic.UM.SaveUM();
                }


                break;
        }
    }
    /// <summary>
    /// While travelling +z (Right) or -x (Forward), a straight car has its speed capped at
    /// mUltimateValue; during a turn the new axis speeds up by addSpeed and the old axis slows by
    /// clampSpeed, each clamped so the car never reverses.
    /// </summary>
    private void ControlCentrifugalForce()
    {
        //漂移时控制速度
        Vector3 v = rigi.velocity;
        switch (dir)
        {
            case MoveDir.Right:
                {
                    if (v.z > 0)
                    {
                        //按了touch
                        if (keyStraight)
                        {
                            v.z = Mathf.Clamp(v.z, 0f, mUltimateValue);
                        }
                        else
                        {
                            // Example: mUltimateValue 25, mOffsetValue 0, addSpeed 0.5, deltaTime
                            // 0.02: v.z goes up by 0.01 and stays at most 25, while v.x moves
                            // toward 0 and stays within -25..0.
                            v.z +=  Time.deltaTime * addSpeed;
                            v.z = Mathf.Clamp(v.z, 0f, mUltimateValue - mOffsetValue);
                            v.x +=  Time.deltaTime * clampSpeed;
                            v.x = Mathf.Clamp(v.x, -mUltimateValue + mOffsetValue* 0.5f, 0f);
                        }
                    }

                    break;
                }
            case MoveDir.Forward:
                {
                    if (v.x < 0)
                    {
                        if (keyStraight)
                        {
                            // Same capping for the -x direction: only the magnitude is limited,
                            // and positive x is cut to 0.
                            v.x = Mathf.Clamp(v.x, -mUltimateValue, 0f);
                        }
                        else
                        {
                            v.x -=  Time.deltaTime * addSpeed;
                            v.x = Mathf.Clamp(v.x, -mUltimateValue + mOffsetValue , 0f);
                            v.z -=  Time.deltaTime * clampSpeed;
                            v.z = Mathf.Clamp(v.z, 0f, mUltimateValue - mOffsetValue * 0.5f);
                        }
                    }

                    break;
                }
        }

        rigi.velocity = v;
    }

    private void ControlAngle()
    {
        Vector3 v;
        // Keeps pitch and roll as they are and replaces only the yaw with the exact heading for
        // the current direction, undoing drift that physics adds between turns.
        v = transform.rotation.eulerAngles;
        switch (dir)
        {
            case MoveDir.Forward:
                {
                    v.y = -90.0f;
                    break;
                }
            case MoveDir.Right:
                {
                    v.y = 0.0f;
                    break;
                }
        }

        transform.rotation = Quaternion.Euler(v);
    }

    private void OnDrawGizmos()
    {
        // Draws in the editor a unit ray down from the pivot; the ground check itself starts 0.5
        // higher.
        Gizmos.DrawRay(new Ray(transform.position,Vector3.down));
    }


    public void SetHBUI()
    {
        // Example: RandomHB returning 3 gives 0.6; results that round below 0.01, such as 0, are
        // raised to 0.01.
        hbNum = ((float)GameData.Dynamic.RandomHB() / 5f);
        hbNum = (float)Math.Round(hbNum, 2);
        if (hbNum < 0.01)
        {
            hbNum = 0.01f;
        }
        // Sets up the money page for this reward: only btnSuper stays visible and leaving returns
        // to the lose page.
        GetMoneyPage.typeQuit = UIPanelType.LOSE_PAGE;
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnSuper.gameObject.SetActive(true);
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnBack.gameObject.SetActive(false);
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btn2Play.gameObject.SetActive(false);
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnDouble.gameObject.SetActive(false);
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().btnGetCash.gameObject.SetActive(false);

        GetMoneyPage.hbNum = hbNum;
        GetMoneyPage.keyADRW = "awj_hb_video";
        // Credits the reward to HB at once, before the page is shown.
        GameData.Dynamic.HB += hbNum;
        UIManager.Instance.GetPanel(UIPanelType.GETMONEY_PAGE).GetComponent<GetMoneyPage>().SetText("安慰红包");
    }
}
