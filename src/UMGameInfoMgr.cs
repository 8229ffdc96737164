/*
 * Reports analytics keys through AdControl and keeps a saved record of them with SaveGame.
 * Temporary keys are sent on every call and not stored. Once-keys are sent only the first time
 * they appear in the record, and every-time keys are only counted in the saved data. The manager
 * is created on first access, which loads that record.
 */
using UnityEngine;
using BayatGames.SaveGamePro;
using System.Collections.Generic;

public class UMGameInfoMgr
{
    static UMGameInfoMgr mInstance;
    public static UMGameInfoMgr Instnace
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new UMGameInfoMgr();
            }
            return mInstance;
        }
    }

    private UMGameInfoData mData = new UMGameInfoData();

    //发送一些临时的数据
    public void SenderTemporaryInof(string key)
    {
        AdControl.Instance.RecordEvent(key, "");
    }

    //一次性的数据
    public void SenderOnceInfo(string key)
    {
        mData.UpdateData(key, true);
    }

    //每次都增加的数据。类似进入一些主界面。
    public void SenderEveryTimeInfo(string key)
    {
        mData.UpdateData(key, false);
    }
}

public class UMGameInfoData
{
    public UMGameInfoLocalData mUMInfoMgr;
    string key = "GAME_UMINFO_KEY";

    public UMGameInfoData()
    {
        LoadData();
    }

    //更新数据
    public void UpdateData(string key, bool once)
    {
        if (once)
        {
            if (!mUMInfoMgr.mDic_OnceInfo.ContainsKey(key))
            {
                mUMInfoMgr.mDic_OnceInfo.Add(key, true);
                Debug.LogError("发送一次性数据:" + key);
                AdControl.Instance.RecordEvent(key, "");
            }
        }
        else
        {
            if (!mUMInfoMgr.mDic_EveryTimeInfo.ContainsKey(key))
            {
                mUMInfoMgr.mDic_EveryTimeInfo.Add(key, 1);
            }
            else
            {
                mUMInfoMgr.mDic_EveryTimeInfo[key] += 1;
            }
        }
        SvaeData();
    }

    void LoadData()
    {
        // With nothing saved, empty dictionaries are created and written straight back.
        mUMInfoMgr = SaveGame.Load<UMGameInfoLocalData>(key);
        if (mUMInfoMgr == null)
        {
            mUMInfoMgr = new UMGameInfoLocalData();
            mUMInfoMgr.mDic_EveryTimeInfo = new Dictionary<string, int>();
            mUMInfoMgr.mDic_OnceInfo = new Dictionary<string, bool>();
        }
        SvaeData();
    }

    void SvaeData()
    {
        if (mUMInfoMgr == null)
            return;
        SaveGame.Save<UMGameInfoLocalData>(key, mUMInfoMgr);
    }
}

public class UMGameInfoLocalData
{
    public Dictionary<string, bool> mDic_OnceInfo;
    public Dictionary<string, int> mDic_EveryTimeInfo;
}
