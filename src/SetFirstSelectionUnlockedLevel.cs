using UnityEngine.UI;

public class SetFirstSelectionUnlockedLevel : SetSelection
{
	protected void Start() {
		Select(null);
	}

	/// <summary>
	/// The argument is ignored; the choice always comes from the child LevelButtons, and target is
	/// used when none can be played.
	/// </summary>
	public override void Select(Selectable selection)
	{
		// Iterate to check for active and open level options.
		LevelButton firstLevel = null;

		// The loop has no break, so the last playable child wins, not the first.
		foreach (UnityEngine.Transform t in transform)
			if (t.gameObject.activeInHierarchy) {
				var lvl = t.GetComponent<LevelButton>();

				// Only levels that can be played are considered
				if (lvl != null && lvl.CanPlayLevel) {
					firstLevel = lvl;
				}
			}
			
		if (firstLevel != null)
			base.Select(firstLevel.button);
		else
			base.Select(target);
	}
}
