/*
 * Builds a level's road from table data, spawns the player car on it, and moves the car's
 * drift-fog and wheel-print effects with it. LoadScene clears the scene, picks a background, lays
 * out scaled road blocks from the level's block list, places the Road/0 block after the last one
 * and spawns the car at the first block's CenterPoint. ReviveCar and GetLevelNum reuse the
 * StartPoint and distance set by that pass, so LoadScene has to run first. The first child of this
 * object holds the car and effects, and the second holds the road blocks.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public enum TypeCalculation
{
    A,
    B,
    C,
    D,
    E
}

public class GameManager : MonoBehaviour
{
    [Tooltip("A：版本2：去掉合成5级新车以及以下的新车红包。更换赛道。\n合成15次车辆弹出1次合成红包。\nD：4级后-5-2\nE：永久-6")]
    public TypeCalculation TYPE_CALCULATION = TypeCalculation.D;
    /// <summary>
    /// Set in Awake, so other scripts reach the instance that woke last.
    /// </summary>
    public static GameManager Instance;
    /// <summary>
    /// Blocks any further revive once set; ReviveCar only sets it above level 5, and LoadScene
    /// clears it.
    /// </summary>
    public bool keyHasRevive;
    /// <summary>
    /// How many recently used backgrounds are kept out of the random pool before all of them are
    /// returned to it.
    /// </summary>
    public int numResetBGMax = 5;
    /// <summary>
    /// Straight-line length from StartPoint to the Road/0 block minus 15, set by LoadScene and used
    /// as the divisor in GetLevelNum.
    /// </summary>
    public float distance;
    /// <summary>
    /// Remaining fog time in seconds; ShowFog resets it to secFogMax and FogUpdate counts it down.
    /// </summary>
    public float secFog;
    public float secFogMax;
    public System.Numerics.BigInteger rateWinGold = 1;

    public Car car;
    public GameObject cameraUI;
    public GameObject cameraScene;
    public GameObject goDriftFog;
    public Transform tfCar;
    /// <summary>
    /// Respawn spot for ReviveCar; LoadScene resets it to null, and a null spot makes revives fall
    /// back to StartPoint.
    /// </summary>
    public Transform tfRevive;
    public SpriteRenderer spriteRendererBG;
    public List<Material> mats;
    public List<Sprite> sprsBG;
    public List<Sprite> sprsBGExcluded;
    /// <summary>
    /// Print effects matched by index to the entries of car.tfWheelsR.
    /// </summary>
    public List<GameObject> gosWheelPrints;

    /// <summary>
    /// CenterPoint under the first road block that has one; the car spawns and revives here, and
    /// progress is measured from it.
    /// </summary>
    private Transform StartPoint;
    private void Awake()
    {
        Instance = this;
        sprsBGExcluded = new List<Sprite>();
    }

    public void LoadScene()
    {
        keyHasRevive = false;
        tfRevive = null;

        CameraManager.Instance.InitPositionsBlock();

        // The index is drawn before any refill, so it points into the sprites still in the pool,
        // and refilled sprites can only be picked from the next load on.
        int idx = Random.Range(0, sprsBG.Count);
        // Example with eight backgrounds and a cap of five: after five loads three remain in the
        // pool, and on the sixth the five used ones go back in before one more is taken out.
        if (sprsBGExcluded.Count == numResetBGMax)
        {
            sprsBG.AddRange(sprsBGExcluded);
            sprsBGExcluded.Clear();
        }
        spriteRendererBG.sprite = sprsBG[idx];
        sprsBGExcluded.Add(sprsBG[idx]);
        sprsBG.Remove(sprsBG[idx]);

        // Destroy takes effect at the end of the frame, so childCount stays fixed while the loop
        // runs and every old car, effect and block is removed.
        for (int i = 0; i < transform.GetChild(0).childCount; i++)
        {
            Destroy(transform.GetChild(0).GetChild(i).gameObject);
        }
        for (int i = 0; i < transform.GetChild(1).childCount; i++)
        {
            Destroy(transform.GetChild(1).GetChild(i).gameObject);
        }
        // levelstartu is sent on every start; levelstart is sent only when the level is above the
        // saved highest, which is then saved.
        int l = GameData.Dynamic.Level;
        AdControl.Instance.RecordEvent("levelstartu", l.ToString());
        if (l > GameData.Dynamic.UM.levelStart)
        {
            AdControl.Instance.RecordEvent("levelstart", l.ToString());
            GameData.Dynamic.UM.levelStart = l;
            GameData.Dynamic.UM.SaveLevelStart();
        }
        // Levels beyond the table reuse a random table entry, and that entry then also picks the
        // style and the ratio.
        if (l >= GameData.Static.tabLevelScene.data.Count)
        {
            l = UnityEngine.Random.Range(0, GameData.Static.tabLevelScene.data.Count);
        }
        var blocks = GameData.Static.tabLevelScene.data[l].blocks;
        var pos = new Vector3();
        int direction = 0;

        distance = 0;
        ModelTrackBlock modelTrackBlock = null;

        float trackRatio = GameData.Static.tabLevelScene.data[l].TrackRatio;
        // Ratios of 1 or less become 1, so blocks are never shrunk; the ratio scales both the
        // block models and the lengths used to place them.
        if (trackRatio <= 1)
        {
            trackRatio = 1;
        }
        Debug.Log("当前赛道比例:" + trackRatio);
        StartPoint = null;
        for (int i = 0; i < blocks.Count; i++)
        {
            var idxBlock = blocks[i];
            GameObject go_Block = Instantiate(Resources.Load<GameObject>("Road/" + idxBlock));
            Vector3 scale = go_Block.transform.localScale;
            go_Block.transform.localScale = new Vector3(scale.x * trackRatio, scale.y * trackRatio, scale.z * trackRatio);
            // Scans the block's children from the last one back for a CenterPoint, and only until
            // a StartPoint is found.
            if (StartPoint == null)
            {
                for (int j = go_Block.transform.childCount - 1; j >= 0; j--)
                {
                    if (go_Block.transform.GetChild(j).Find("CenterPoint") != null)
                    {
                        StartPoint = go_Block.transform.GetChild(j).Find("CenterPoint");
                        break;
                    }
                }
            }
            foreach (var renderer in go_Block.GetComponentsInChildren<MeshRenderer>())
            {
                // Reading renderer.materials gives this renderer its own material instances, so
                // copying the style's properties changes only this block.
                for (int j = renderer.materials.Length - 1; j >= 0; j--)
                {
                    renderer.materials[j].CopyPropertiesFromMaterial(mats[GameData.Static.tabLevelScene.data[l].style]);
                }
            }
            // Block ids index tabTrackBlock from 1; the Road/0 prefab is placed separately after
            // the loop.
            modelTrackBlock = GameData.Static.tabTrackBlock.data[idxBlock - 1];
            go_Block.transform.SetParent(transform.GetChild(1));
            float len = modelTrackBlock.length * trackRatio;
            float width = modelTrackBlock.width * trackRatio;
            // Direction 0 runs along -x and direction 1 along +z; turning into direction 1 shifts
            // back by the width and forward by length minus width. Example with ratio 1, length 20
            // and width 8: a direction-0 block from the origin lands at (-20,0,0), and a following
            // turn into direction 1 adds (-8,0,12), giving (-28,0,12).
            if (modelTrackBlock.direction == 0 && direction == modelTrackBlock.direction)
            {
                pos += new Vector3(-len, 0, 0);
            }
            else if (modelTrackBlock.direction == 1 && direction == modelTrackBlock.direction)
            {
                pos += new Vector3(0, 0, len);
            }
            else if (modelTrackBlock.direction == 0)
            {
                pos += new Vector3(-len, 0, 0);
            }
            else if (modelTrackBlock.direction == 1)
            {
                pos += new Vector3(-width, 0, len - width);
            }
            // The offset is added before the position is set, so the first block already sits one
            // step away from the origin.
            go_Block.transform.position = pos;
            direction = modelTrackBlock.direction;
            CameraManager.Instance.AddPositionsBlock(go_Block.transform.position);
        }
        // Copies the first child of the StartPoint's container and mirrors it across that child,
        // using the first child of the last other sibling that has children. Example: the original
        // at (0,0,0) and that reference at (10,0,0) put the copy at (-10,0,0).
        if (StartPoint != null)
        {
            var tf = StartPoint.parent.GetChild(0);
            Transform newTF = Instantiate(tf, tf.parent);
            var parent = tf.parent;
            var parent1 = tf.parent.parent;
            Transform parentEnp = null;
            for (int i = parent1.childCount - 1; i >= 0; i--)
            {
                if (parent1.GetChild(i) != parent && parent1.GetChild(i).childCount > 0)
                {
                    parentEnp = parent1.GetChild(i).GetChild(0);
                    break;
                }
            }
            if (parentEnp != null)
            {
                Vector3 disP = parentEnp.position - tf.position;
                newTF.position = tf.position - disP;
            }
        }

        GameObject go_BlockStart = Instantiate(Resources.Load<GameObject>("Road/0"));
        go_BlockStart.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(false);
        go_BlockStart.transform.SetParent(transform.GetChild(1));
        // Turns and offsets the Road/0 block by the last block's direction and width; only the
        // direction-1 offset is scaled by trackRatio.
        if (direction == 1)
        {
            go_BlockStart.transform.localEulerAngles = new Vector3(0, -180, 0);
            pos += new Vector3((modelTrackBlock.width / 2 + 10) * trackRatio, 0, 0);
        }
        else
        {
            go_BlockStart.transform.localEulerAngles = new Vector3(0, 90, 0);
            pos += new Vector3(0, 0, -modelTrackBlock.width / 2 + 10);
        }
        go_BlockStart.transform.position = pos;
        Vector3 scaleStart = go_BlockStart.transform.localScale;
        // The y scale is left unscaled, unlike the road blocks.
        go_BlockStart.transform.localScale = new Vector3(scaleStart.x * trackRatio, scaleStart.y, scaleStart.z * trackRatio);
        // Subtracting 15 makes GetLevelNum reach 1 that far before the Road/0 block.
        distance = Vector3.Distance(StartPoint.position, go_BlockStart.transform.position) - 15;
        NewCar(new Vector3(StartPoint.position.x, 0, StartPoint.position.z));
    }

    /// <summary>
    /// Clearing the print list lets ShowWheelPrint build a new set for this car.
    /// </summary>
    public void NewCar(Vector3 pos)
    {
        Debug.Log("车辆生成");
        GameObject go_Car = Instantiate(Resources.Load<GameObject>("Car"), transform.GetChild(0));
        tfCar = go_Car.transform;
        car = go_Car.GetComponent<Car>();
        go_Car.transform.position = pos;
        cameraScene.GetComponent<CameraManager>().target = go_Car.transform;

        gosWheelPrints.Clear();
    }

    /// <summary>
    /// FP地图车辆自动贴合地面：向下射线检测，将车移动到所在地块的中心点
    /// </summary>
    public void AutoFitMap(Vector3 pos)
    {
        GameObject go_Car = Instantiate(Resources.Load<GameObject>("Car"), transform.GetChild(0));
        tfCar = go_Car.transform;
        car = go_Car.GetComponent<Car>();
        go_Car.transform.position = pos;
        cameraScene.GetComponent<CameraManager>().target = go_Car.transform;
        // The ground check runs once, on a UniRx timer 0.02 s later, and not within this call.
        Observable.Timer(System.TimeSpan.FromSeconds(0.02f)).Subscribe(_ => AutoFitMap2());

        void AutoFitMap2()
        {
            RaycastHit hit;
            Ray ray = new Ray();
            ray.origin = go_Car.transform.position + new Vector3(0, 0.5f, 0);
            ray.direction = Vector3.down;
            // The ray starts 0.5 above the car and reaches 1 unit down. On a hit, the car moves to
            // the x and z of the CenterPoint beside the hit collider, with y set to 0; with no hit
            // it stays where it was placed.
            if (Physics.Raycast(ray, out hit, 1))
            {
                Debug.Log(hit.transform);
                var p = hit.transform.parent.Find("CenterPoint").position;
                go_Car.transform.position = new Vector3(p.x, 0, p.z);
            }
        }
    }

    public void ReviveCar()
    {
        // Up to level 5 revives are unlimited; above it the first revive sets keyHasRevive, and
        // later calls return here until LoadScene clears the flag.
        if (keyHasRevive)
        {
            return;
        }
        if (GameData.Dynamic.Level > 5)
        {
            keyHasRevive = true;
        }
        if (null == tfRevive)
        {
            NewCar(new Vector3(StartPoint.position.x, 0, StartPoint.position.z));
        }
        else
        {
            NewCar(new Vector3(tfRevive.position.x, 0, tfRevive.position.z));
        }
    }

    public void ShowWheelPrint()
    {
        if (null == car)
        {
            return;
        }
        if (car.tfWheelsR.Count == 0)
        {
            return;
        }
        // Once a set exists, further calls add none until HideWheelPrint or NewCar empties the
        // list.
        if (gosWheelPrints.Count != 0)
        {
            return;
        }

        // One print per wheel, stopping at the first null wheel entry.
        for (int i = 0; i < car.tfWheelsR.Count; i++)
        {
            if (null == car.tfWheelsR[i])
            {
                break;
            }
            GameObject go = Instantiate(Resources.Load<GameObject>("effect_c/Prefabs/effect_chalun"), transform.GetChild(0));
            gosWheelPrints.Add(go);
        }

        // Prints stop at the first empty wheel slot, so only the wheels that got one are matched
        // by index.
        for (int i = 0; i < gosWheelPrints.Count; i++)
        {
            if (null == gosWheelPrints[i])
            {
                break;
            }
            gosWheelPrints[i].transform.position = new Vector3(car.tfWheelsR[i].position.x, car.tfWheelsR[i].position.y + 1, car.tfWheelsR[i].position.z);
        }
    }
    public void HideWheelPrint()
    {
        if (gosWheelPrints.Count == 0)
        {
            return;
        }

        // Each print is asked to remove itself through its EffAutoDestory; the loop stops at the
        // first null entry, and the list is emptied either way.
        foreach (GameObject go in gosWheelPrints)
        {
            if (null == go)
            {
                break;
            }
            go.GetComponent<EffAutoDestory>().TryDestory();
        }
        gosWheelPrints.Clear();
    }

    /// <summary>
    /// Repeated calls extend one effect: the fog is created 0.5 above the car only when none is
    /// tracked, then its timer restarts and every particle system in it emits again.
    /// </summary>
    public void ShowFog()
    {
        if (null == goDriftFog)
        {
            goDriftFog = Instantiate(Resources.Load<GameObject>("effect_c/Prefabs/effect_piaoyiyan"), transform.GetChild(0));
            goDriftFog.transform.position = tfCar.position + new Vector3(0, 0.5f, 0);
        }
        secFog = secFogMax;
        foreach (ParticleSystem psFog in goDriftFog.GetComponentsInChildren<ParticleSystem>())
        {
            var emission = psFog.emission;
            emission.enabled = true;
        }
    }
    public void HideFog()
    {
        if (null == goDriftFog)
        {
            return;
        }

        // The reference is kept, so FogUpdate keeps moving the effect until its timer ends.
        goDriftFog.GetComponentInChildren<EffAutoDestory>().TryDestory();
    }
    public void StopFog()
    {
        if (null == goDriftFog)
        {
            return;
        }

        // Particles are stopped first, then the effect goes through the same TryDestory as
        // HideFog.
        goDriftFog.GetComponentInChildren<EffAutoDestory>().StopPS();
        HideFog();
    }
    public GiftBox CreateGiftBox(int idx, GiftBox.Type t)
    {
        //创建在UI界面上
        Vector3 pos = SingleMonoBehaviour<UIManager>.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).parkingLot.cells[idx].transform.position + new Vector3(0, 720, 0);
        Quaternion rotation = Quaternion.Euler(Vector3.zero);
        Transform tf = SingleMonoBehaviour<UIManager>.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).parkingLot.cells[idx].transform;
        // The box spawns unrotated 720 units above the parking cell, as a child of that cell, then
        // is shown with its slot index and type.
        GameObject go = Instantiate(Resources.Load<GameObject>("Prefab/UI/GiftBox"), pos, rotation, tf);
        GiftBox gb = go.GetComponent<GiftBox>();
        gb.Show(idx, t);
        return gb;
    }

    private void FixedUpdate()
    {
    }

    /// <summary>
    /// Runs after every Update, so the fog and prints follow where the car moved this frame.
    /// </summary>
    private void LateUpdate()
    {
        FogUpdate();
        WheelPrintUpdate();
    }
    public void FogUpdate()
    {
        if (null == tfCar)
        {
            return;
        }
        if (null == goDriftFog)
        {
            return;
        }

        // While more time remains than this frame's delta, the fog follows 0.5 above the car and
        // the timer counts down. On the last frame the reference is dropped, so the next ShowFog
        // creates a new effect; secFogMax 1 at 0.02 s frames lasts about 50 frames.
        if (secFog > 0)
        {
            if (secFog > Time.deltaTime)
            {
                goDriftFog.transform.position = tfCar.position + new Vector3(0, 0.5f, 0);
                secFog -= Time.deltaTime;
            }
            else
            {
                goDriftFog = null;
                secFog = 0;
            }
        }
    }
    public void WheelPrintUpdate()
    {
        if (null == car)
        {
            return;
        }
        if (null == tfCar)
        {
            return;
        }
        // Prints only follow the car while it is on the floor; otherwise they stay where they were
        // last placed.
        if (!car.keyOnFloor)
        {
            return;
        }
        if (gosWheelPrints.Count == 0)
        {
            return;
        }

        for (int i = 0; i < car.tfWheelsR.Count; i++)
        {
            if (null == gosWheelPrints[i])
            {
                break;
            }
            // Each print sits 0.2 below its wheel and 0.5 ahead along the car's forward.
            gosWheelPrints[i].transform.position = new Vector3(car.tfWheelsR[i].position.x, car.tfWheelsR[i].position.y - 0.2f, car.tfWheelsR[i].position.z) + tfCar.forward * 0.5f;
        }
    }

    /// <summary>
    /// Same deferred Destroy sweep over both containers as at the start of LoadScene.
    /// </summary>
    public void ClearScene()
    {
        for (int i = 0; i < transform.GetChild(0).childCount; i++)
        {
            Destroy(transform.GetChild(0).GetChild(i).gameObject);
        }
        for (int i = 0; i < transform.GetChild(1).childCount; i++)
        {
            Destroy(transform.GetChild(1).GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Divides the car's straight-line distance from StartPoint by distance, so a car 45 units away
    /// with distance 90 gives 0.5; with no car it returns 0.
    /// </summary>
    public float GetLevelNum()
    {
        if (null == tfCar)
        {
            return 0;
        }
        return Vector3.Distance(tfCar.position, StartPoint.position) / distance;
    }
}
