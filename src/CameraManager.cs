/*
 * Drives the camera in two phases. Before play, it moves along recorded block positions in reverse
 * order on a 3-second linear DOTween path. During play, LateUpdate turns it toward target each
 * frame and places it at an offset from target. InitPositionsBlock must run before
 * AddPositionsBlock, and at least one position must be added before StartBeforePlayMove. isWin
 * switches the follow from a fixed snap to an eased approach, and two light objects are toggled so
 * one is active at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using GameUtilitySpace;
/// <summary>
/// 相机的管理类
/// 需求:
/// 1.开始游戏前的弧形运动
/// 2.游戏进行时的跟随
/// 3.游戏胜利的演示
/// 4.游戏失败的演示
/// </summary>
public class CameraManager : MonoBehaviour
{

    public static CameraManager Instance;

    /// <summary>
    /// 当前方块往哪个方向搓
    /// </summary>
    public bool isLeft = false;
    /// <summary>
    /// s是否到胜利关卡
    /// </summary>
    public bool isWin = false;



    /// <summary>
    /// ShowLightUI and ShowLightScene each activate one of these two objects and deactivate the
    /// other.
    /// </summary>
    public GameObject goLightUI;
    public GameObject goLightScene;



    private void Awake()
    {
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    ///目标位置
    /// </summary>
    public Transform target;
    /// <summary>
    /// 自身相机
    /// </summary>
    public Camera camera;

    /// <summary>
    /// AddPositionsBlock assumes this list exists; InitPositionsBlock creates it when null and
    /// empties it otherwise.
    /// </summary>
    public List<Vector3> possBlock;
    /// <summary>
    /// 最后应该静止的位置位置
    /// </summary>
    public void InitPositionsBlock()
    {
        if (possBlock == null)
        {
            possBlock = new List<Vector3>();
        }
        possBlock.Clear();
    }

    public void AddPositionsBlock(Vector3 v3)
    {
        possBlock.Add(v3);
    }



    /// <summary>
    /// 游戏正式开始前相机沿路径移动
    /// </summary>
    public void StartBeforePlayMove()
    {
        // Throws when no positions were added. Otherwise the camera jumps to the last one added
        // and the path runs back toward the first, e.g. adding A, B, C gives the route C, B, A
        // over 3 seconds.
        transform.position = possBlock[possBlock.Count - 1];
        var array = possBlock.ToArray();
        System.Array.Reverse(array);
        transform.DOPath(array, 3.0f, PathType.Linear, PathMode.Full3D);
    }

    public void ShowLightUI()
    {
        goLightUI.SetActive(true);
        goLightScene.SetActive(false);
    }

    public void ShowLightScene()
    {
        goLightUI.SetActive(false);
        goLightScene.SetActive(true);
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Runs in LateUpdate so the follow uses the target's position after this frame's movement.
        PlayingUpdate();
    }
    /// <summary>
    /// 游戏开始前设置相机位置
    /// </summary>
    public void BeforePlayingUpdate()
    {

    }
    /// <summary>
    /// 游戏进行中相机的跟随
    /// </summary>
    public void PlayingUpdate()
    {
        if (null == target)
            return;

        // Once the target falls to y ≤ -5, the camera stops turning and moving and stays where it
        // is.
        if (target.position.y <= -5)
        {
            return;
        }


        Quaternion rot = Quaternion.LookRotation(target.position - transform.position);
        Quaternion desiredRotation = Quaternion.Euler(rot.eulerAngles - new Vector3(0, 0, 0));
        // The factor 3 * deltaTime at 60 fps is about 0.05, so roughly 5% of the remaining angle
        // is covered each frame.
        transform.rotation = Quaternion.Slerp(transform.rotation, desiredRotation, 3 * Time.deltaTime);

        // Before a win, the position snaps every frame to target + (20, 22, -20) with no
        // smoothing.
        if (target != null && (!isWin))
        {
            var linevec = target.position + new Vector3(20, 22, -20);
            transform.position = linevec;
        }
        else if (isWin && (!isLeft))
        {
            // After a win, both isLeft branches ease toward the same offset, target + (6, 1.5,
            // -10).
            transform.position = Vector3.Lerp(transform.position,
                                    target.position + new Vector3(6, 1.5f, -10), 3 * Time.deltaTime);
        }
        else if(isWin && isLeft)
        {
                transform.position = Vector3.Lerp(transform.position,
                        target.position + new Vector3(6, 1.5f, -10), 3 * Time.deltaTime);
        }
    }
}
