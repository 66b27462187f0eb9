using UnityEngine;

/// <summary>
/// A UI element whose value is kept in the configuration file under keyName.
/// </summary>
public abstract class SaveBase<T> : MonoBehaviour where T : Component
{
    public string keyName;

    protected T uiElement;

    protected virtual void Awake()
    {
        uiElement = GetComponent<T>();
    }

    public abstract void SetKey();
}
