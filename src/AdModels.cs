/*
 * Component holding two read-write flags, loaded and shown, with no other logic.
 */
using UnityEngine;

public class AdModels : MonoBehaviour {

    private bool m_IsLoad;
    private bool m_IsShow;

    public bool IsLoad { get { return m_IsLoad; } set { m_IsLoad = value; } }
    public bool IsShow { get { return m_IsShow; } set { m_IsShow = value; } }
}
