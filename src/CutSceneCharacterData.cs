using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// Cut scene character data.
/// Holds information about a character.
/// </summary>
[System.Serializable][CreateAssetMenu(menuName = "Cutscene Character")]
public class CutSceneCharacterData : ScriptableObject {

    /// <summary>
    /// An empty localized name makes the display use fallbackCharacterName.
    /// </summary>
    [InfoBox("Defines a character that is displayed during a cut scene.")]
    public I2.Loc.LocalizedString localizedCharacterName;

    public string fallbackCharacterName;

    [Space(10)]
    [Required][PreviewField()]
    public Sprite characterDefaultSprite;

}
