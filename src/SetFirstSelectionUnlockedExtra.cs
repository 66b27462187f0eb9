using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;


public class SetFirstSelectionUnlockedExtra : SetSelection
{
	[Required]
	public Transform extrasParentContainer;
	
	void Start()
	{
		SelectFirst();
	}


	public void SelectFirst()
	{
		// Iterate to check for active and unlocked options.
		SecretEntryButtonUI firstOption = null;

		// Only the first active, unlocked entry in hierarchy order is picked.
		foreach (Transform t in extrasParentContainer)
			if (t.gameObject.activeInHierarchy) {
				var option = t.GetComponent<SecretEntryButtonUI>();

				// Invalid secret buttons will not have this script attached
				if (option != null && option.isUnlocked) {
					firstOption = option;
					break;
				}
			}
			
		if (firstOption != null) {
			Select(firstOption.button);
			// Clicking it also opens that secret's tab, so the panel matches the selection.
			firstOption.button.onClick.Invoke();
		}
		else
			Select(target);
	}
}
