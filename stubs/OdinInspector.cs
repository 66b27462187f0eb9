// Stand-in for the Sirenix Odin Inspector package: the inspector attributes the scripts use, with
// no behaviour. Not the package's code; written from the calls that the project makes.
using System;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes { Small, Medium, Large }
    public enum InfoMessageType { None, Info, Warning, Error }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class OdinAttribute : Attribute { }

    public class RequiredAttribute : OdinAttribute { }
    public class AssetsOnlyAttribute : OdinAttribute { }
    public class SceneObjectsOnlyAttribute : OdinAttribute { }
    public class ShowInInspectorAttribute : OdinAttribute { }
    public class ReadOnlyAttribute : OdinAttribute { }
    /// <summary>
    /// Constructor arguments such as this indent are dropped, and none of these attributes draws
    /// anything; Odin's own attributes keep their arguments in fields that its inspector reads.
    /// </summary>
    public class IndentAttribute : OdinAttribute { public IndentAttribute(int indent = 1) { } }
    public class PreviewFieldAttribute : OdinAttribute { }
    public class EnumToggleButtonsAttribute : OdinAttribute { }
    public class MultiLinePropertyAttribute : OdinAttribute { }
    public class PropertyOrderAttribute : OdinAttribute { public PropertyOrderAttribute(int order) { } }
    public class LabelWidthAttribute : OdinAttribute { public LabelWidthAttribute(float width) { } }
    public class LabelTextAttribute : OdinAttribute { public LabelTextAttribute(string text) { } }
    public class SuffixLabelAttribute : OdinAttribute { public SuffixLabelAttribute(string label) { } }
    public class MinValueAttribute : OdinAttribute { public MinValueAttribute(double value) { } }
    public class BoxGroupAttribute : OdinAttribute { public BoxGroupAttribute(string group) { } }
    public class GUIColorAttribute : OdinAttribute { public GUIColorAttribute(string getColor) { } }
    public class HideIfAttribute : OdinAttribute { public HideIfAttribute(string condition, bool animate = true) { } }
    public class ShowIfAttribute : OdinAttribute { public ShowIfAttribute(string condition, bool animate = true) { } }
    public class InfoBoxAttribute : OdinAttribute { public InfoBoxAttribute(string message, InfoMessageType type = InfoMessageType.Info) { } }
    public class CustomContextMenuAttribute : OdinAttribute { public CustomContextMenuAttribute(string name, string method) { } }
    public class ListDrawerSettingsAttribute : OdinAttribute { public bool ShowIndexLabels; }

    public class ButtonAttribute : OdinAttribute
    {
        public ButtonAttribute() { }
        public ButtonAttribute(ButtonSizes size) { }
        public ButtonAttribute(string name, ButtonSizes size = ButtonSizes.Small) { }
    }
}
