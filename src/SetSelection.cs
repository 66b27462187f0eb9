using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Selects a UI element in the current EventSystem.
/// </summary>
public class SetSelection : UnityEngine.MonoBehaviour
{
    public Selectable target;

    public virtual void Select(Selectable selection)
    {
        EventSystem.current.SetSelectedGameObject(selection == null ? null : selection.gameObject);
    }
}
