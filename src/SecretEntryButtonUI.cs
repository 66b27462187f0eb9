/*
 * Represents one entry in the secrets menu: Initalize fills the ID and label texts, locks the
 * button unless it is unlocked, and routes clicks back to the owning menu with this entry's ID.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Sirenix.OdinInspector;


public class SecretEntryButtonUI : MonoBehaviour
{
	[Required, SceneObjectsOnly]
	public Button button;
	[Required, SceneObjectsOnly]
	public TextMeshProUGUI secretIDText;
	[Required, SceneObjectsOnly]
	public TextMeshProUGUI secretNameText;

	[Space]
	[ReadOnly]
	public SecretsMenuUI owner;
	[ReadOnly]
	public int secretID = -1;

	bool _init = false;


	public void Initalize(SecretsMenuUI myOwner, int id, bool unlocked, string label)
	{
		// Later calls return here, so the click listener is added only once.
		if (_init) return;

		owner = myOwner;
		secretID = id;

		button.interactable = unlocked;
		secretIDText.text = id.ToString();
		secretNameText.text = label;
		
		button.onClick.AddListener( () => {
			OnButtonPress();
		});

		_init = true;
	}


	public bool isUnlocked {
		get { return button.interactable; }
	}
	public void OnButtonPress()
	{
		owner.OnButtonPressed( secretID );
	}
}
