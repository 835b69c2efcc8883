/*
 * Declares attributes for drawing the inspector, and every class that takes arguments only copies
 * them into readonly fields, with no other behaviour. The classes derived from PropertyAttribute
 * go on serialized fields and carry titles, colours, layout, grouping, visibility conditions and
 * numeric limits. Button and Toggle derive from plain Attribute instead, and AttributeUsage limits
 * them to methods. Attribute arguments must be compile-time constants, so each value is fixed
 * where the attribute is written.
 */
using System;
using UnityEngine;

namespace LanroBex.EditorTools
{
    /// <summary>
    /// Inspector attributes. Each keeps its arguments for the editor's drawers, which are the Unity
    /// editor's work and not part of the scripts.
    /// </summary>
    public class SeparatorAttribute : PropertyAttribute
    {
        public readonly string title;
        /// <summary>
        /// Colours are kept as strings whose defaults are hex codes in #RRGGBB form, and nothing
        /// here checks the format of a passed value.
        /// </summary>
        public readonly string color;
        public readonly TextAnchor textAnchor;
        public readonly float padding;

        public SeparatorAttribute(string title, string color = "#000000", TextAnchor textAnchor = TextAnchor.MiddleLeft, float padding = 0f)
        {
            this.title = title;
            this.color = color;
            this.textAnchor = textAnchor;
            this.padding = padding;
        }
    }

    /// <summary>
    /// Carries thirteen settings, and title is the only one without a default.
    /// </summary>
    public class StyledBoxAttribute : PropertyAttribute
    {
        public readonly string title;
        public readonly string logo;
        public readonly string backgroundColor;
        public readonly bool boldText;
        public readonly bool italicText;
        public readonly string textColor;
        public readonly TextAnchor textAlign;
        public readonly float verticalPadding;
        public readonly float horizontalPadding;
        public readonly int fontSize;
        public readonly int size;
        public readonly string color;
        public readonly float logoHeight;

        /// <summary>
        /// backgroundColor, textColor and color are three separate colour strings, and fontSize and
        /// size are two separate ints, each with its own default. Several neighbouring parameters
        /// share a type, so naming arguments keeps them from being swapped unnoticed.
        /// </summary>
        public StyledBoxAttribute(string title, string logo = null, string backgroundColor = "#000000", bool boldText = false, bool italicText = false,
            string textColor = "#FFFFFF", TextAnchor textAlign = TextAnchor.MiddleCenter, float verticalPadding = 0f, float horizontalPadding = 0f,
            int fontSize = 12, int size = 12, string color = "#FFFFFF", float logoHeight = 0f)
        {
            this.title = title;
            this.logo = logo;
            this.backgroundColor = backgroundColor;
            this.boldText = boldText;
            this.italicText = italicText;
            this.textColor = textColor;
            this.textAlign = textAlign;
            this.verticalPadding = verticalPadding;
            this.horizontalPadding = horizontalPadding;
            this.fontSize = fontSize;
            this.size = size;
            this.color = color;
            this.logoHeight = logoHeight;
        }
    }

    public class TabGroupAttribute : PropertyAttribute
    {
        public readonly string group;
        public readonly string tab;

        public TabGroupAttribute(string group, string tab)
        {
            this.group = group;
            this.tab = tab;
        }
    }

    public class FoldoutGroupAttribute : PropertyAttribute
    {
        public readonly string name;

        public FoldoutGroupAttribute(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// Shows the field only while the bool field of that name is on.
    /// </summary>
    public class ShowIfAttribute : PropertyAttribute
    {
        /// <summary>
        /// The field is named by a string, so renaming the bool field leaves this pointing at the
        /// old name unless the argument is written with nameof.
        /// </summary>
        public readonly string fieldName;

        public ShowIfAttribute(string fieldName)
        {
            this.fieldName = fieldName;
        }
    }

    public class InfoBoxAttribute : PropertyAttribute
    {
        public readonly string text;

        public InfoBoxAttribute(string text)
        {
            this.text = text;
        }
    }

    public class DropdownAttribute : PropertyAttribute
    {
        public readonly string source;

        public DropdownAttribute(string source)
        {
            this.source = source;
        }
    }

    public class SpriteIconAttribute : PropertyAttribute
    {
        public readonly string name;
        public readonly float size;

        public SpriteIconAttribute(string name, float size)
        {
            this.name = name;
            this.size = size;
        }
    }

    public class MinMaxSliderAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        /// <summary>
        /// Both limits are stored as passed, and the constructor does not check that min is below
        /// max.
        /// </summary>
        public MinMaxSliderAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    public class ProgressBarAttribute : PropertyAttribute
    {
        public readonly string label;
        public readonly float max;

        public ProgressBarAttribute(string label, float max)
        {
            this.label = label;
            this.max = max;
        }
    }

    public class ColorPreviewAttribute : PropertyAttribute
    {
        public readonly float height;

        public ColorPreviewAttribute(float height)
        {
            this.height = height;
        }
    }

    /// <summary>
    /// Picks a string field's value from the project's tags.
    /// </summary>
    public class TagSelectorAttribute : PropertyAttribute
    {
    }

    /// <summary>
    /// An inspector button that calls the method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        /// <summary>
        /// The button's text is the only thing the attribute holds; which method runs is simply the
        /// one it is placed on.
        /// </summary>
        public readonly string label;

        public ButtonAttribute(string label)
        {
            this.label = label;
        }
    }

    /// <summary>
    /// An inspector toggle that calls the method with its new state.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ToggleAttribute : Attribute
    {
        public readonly string label;

        public ToggleAttribute(string label)
        {
            this.label = label;
        }
    }
}
