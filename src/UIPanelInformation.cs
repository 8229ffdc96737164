using System;
using UnityEngine;

/// <summary>
/// 面板信息
/// </summary>
[Serializable]
public class UIPanelInformation : ISerializationCallbackReceiver {
    /// <summary>
    /// 面板类型
    /// </summary>
    [NonSerialized]
    public UIPanelType panelType;
    /// <summary>
    /// 面板的nsme
    /// </summary>
    public string panelTypeString;
    /// <summary>
    /// 面板预制体对应的路径
    /// </summary>
    public string path;

    /// <summary>
    /// 反序列化 回调
    /// </summary>
    public void OnAfterDeserialize() {
        // panelType is not serialized and is rebuilt from the string on every load. Enum.Parse is
        // case-sensitive and throws when the string names no UIPanelType.
        UIPanelType type = (UIPanelType)Enum.Parse(typeof(UIPanelType), this.panelTypeString);
        this.panelType = type;
    }

    /// <summary>
    /// 序列化脚本的回调
    /// </summary>
    public void OnBeforeSerialize() {

    }
}
