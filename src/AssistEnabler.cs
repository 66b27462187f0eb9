using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Its object is shown only while assist mode is on.
/// </summary>
public class AssistEnabler : MonoBehaviour
{
    public static List<AssistEnabler> assistObjects = new List<AssistEnabler>();

    private void Awake()
    {
        assistObjects.Add(this);
        OnAssistModeChanged(LevelManager.Instance.AssistMode);
    }

    private void OnDestroy()
    {
        assistObjects.Remove(this);
    }

    public void OnAssistModeChanged(bool assistMode)
    {
        gameObject.SetActive(assistMode);
    }
}
