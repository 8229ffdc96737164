using System.Collections.Generic;
using UnityEngine;

public class EffAutoDestory : MonoBehaviour
{
    //销毁 时间
    /// <summary>
    /// 能继续播放的剩余时间
    /// </summary>
    public float secShow;
    public float secShowMax;
    /// <summary>
    /// 销毁前几秒开始停止播放粒子
    /// </summary>
    public float secParticleFadeMin;

    public List<ParticleSystem> pss;

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// 销毁特效操了一定时间,停止发射粒子系统
    /// </summary>
    public void StopPS()
    {
        foreach (ParticleSystem ps in pss)
        {
            ParticleSystem.EmissionModule emi;
            emi = ps.emission;
            emi.enabled = false;
        }
    }

    /// <summary>
    /// 销毁特效，主状态机执行相应死亡动画就回调
    /// </summary>
    public void TryDestory()
    {
        // secShow at zero means idle. This starts the countdown that ends in destruction.
        secShow = secShowMax;
    }

    // Update is called once per frame
    void Update()
    {
        //timer
        if (secShow > 0)
        {
            if (secShow > Time.deltaTime)
            {
                secShow -= Time.deltaTime;
            }
            else
            {
                // The object is destroyed once the remaining time no longer exceeds one frame.
                Destroy(gameObject);
            }

            // For example, with secShowMax 3 and secParticleFadeMin 1, emission stops for the last
            // second while live particles finish.
            if (secShow <= secParticleFadeMin)
            {
                StopPS();
                secParticleFadeMin = -1;   //标记为不在执行
            }
        }
    }
}
