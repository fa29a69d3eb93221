// Stand-in for the Odin Inspector SDK: the inspector attributes the game uses (no effect at run
// time) and the Serialized* base classes, whose dictionaries and 2-D arrays EngineHost copies.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Adds no serialization of its own here, unlike Odin's class of this name.
    /// </summary>
    public class SerializedMonoBehaviour : MonoBehaviour
    {
    }

    public class SerializedScriptableObject : ScriptableObject
    {
    }

    /// <summary>
    /// Only Medium exists here; Odin also defines Small, Large and Gigantic.
    /// </summary>
    public enum ButtonSizes
    {
        Medium
    }

    /// <summary>
    /// No attribute below keeps its arguments or has any effect, even in the editor, whereas Odin's
    /// attributes drive how the inspector draws each member.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorAttribute : Attribute
    {
    }

    public sealed class ListDrawerSettingsAttribute : InspectorAttribute
    {
        public bool ShowIndexLabels { get; set; }

        public bool IsReadOnly { get; set; }
    }

    public sealed class TitleAttribute : InspectorAttribute
    {
        public TitleAttribute(string title, string subtitle = null)
        {
        }
    }

    public sealed class PropertyOrderAttribute : InspectorAttribute
    {
        public PropertyOrderAttribute(float order)
        {
        }
    }

    public sealed class HideIfAttribute : InspectorAttribute
    {
        public HideIfAttribute(string condition)
        {
        }
    }

    public sealed class GUIColorAttribute : InspectorAttribute
    {
        public GUIColorAttribute(float r, float g, float b, float a = 1f)
        {
        }
    }

    public sealed class OnValueChangedAttribute : InspectorAttribute
    {
        public OnValueChangedAttribute(string action)
        {
        }
    }

    public sealed class ButtonAttribute : InspectorAttribute
    {
        public ButtonAttribute()
        {
        }

        public ButtonAttribute(string name)
        {
        }

        public ButtonAttribute(string name, ButtonSizes size)
        {
        }
    }

    public sealed class VerticalGroupAttribute : InspectorAttribute
    {
        public VerticalGroupAttribute(string group)
        {
        }

        public float PaddingTop { get; set; }

        public float PaddingBottom { get; set; }
    }

    public sealed class TabGroupAttribute : InspectorAttribute
    {
        public TabGroupAttribute(string tab)
        {
        }
    }

    public sealed class ButtonGroupAttribute : InspectorAttribute
    {
        public ButtonGroupAttribute(string group)
        {
        }
    }

    public sealed class TableMatrixAttribute : InspectorAttribute
    {
        public string DrawElementMethod { get; set; }

        public bool ResizableColumns { get; set; }

        public int RowHeight { get; set; }

        public bool SquareCells { get; set; }

        public bool HideColumnIndices { get; set; }

        public bool HideRowIndices { get; set; }
    }

    public sealed class MinValueAttribute : InspectorAttribute
    {
        public MinValueAttribute(double value)
        {
        }
    }

    public sealed class InlineButtonAttribute : InspectorAttribute
    {
        public InlineButtonAttribute(string action, string label = null)
        {
        }
    }

    public sealed class LabelTextAttribute : InspectorAttribute
    {
        public LabelTextAttribute(string text)
        {
        }
    }
}
