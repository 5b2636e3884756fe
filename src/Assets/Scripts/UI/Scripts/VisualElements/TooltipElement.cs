/*
 * A tooltip container that stacks named text labels.
 */
using UnityEngine.UIElements;

public class TooltipElement : VisualElement
{
    public TooltipElement()
    {
        AddToClassList("tooltip");
    }

    /// <summary>
    /// Labels get the hudtext class unless another is given; the new label is returned.
    /// </summary>
    public Label addText(string name, string text, string className = "hudtext")
    {
        var label = new Label { name = name, text = text };
        label.AddToClassList(className);
        Add(label);
        return label;
    }
}
