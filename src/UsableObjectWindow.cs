/*
 * Gives static access to one window that slides through its UIExpander. Show forwards to the
 * expander when an instance exists in the scene and does nothing otherwise. Awake must run first
 * so that mover is set.
 */
using UnityEngine;

[RequireComponent(typeof(UIExpander))]
public class UsableObjectWindow : MonoBehaviour
{
    private static UsableObjectWindow _singleton;

    public static UsableObjectWindow Instance
    {
        get
        {
            if (_singleton == null)
            {
                _singleton = FindObjectOfType<UsableObjectWindow>();
            }
            return _singleton;
        }
    }

    protected UIExpander mover;

    void Awake()
    {
        mover = GetComponent<UIExpander>();
    }

    public static void Show(bool state)
    {
        if (Instance != null)
        {
            Instance.mover.Show(state);
        }
    }
}
