/*
 * A toolbar whose selectable children get the selected class by index.
 */
using System.Collections.Generic;
using UnityEngine.UIElements;

namespace VisualElements
{
    public class ToolbarElement : VisualElement
    {
        private readonly List<VisualElement> selectable = new List<VisualElement>();

        public void AddSelectableElementToArray(VisualElement element)
        {
            selectable.Add(element);
            Add(element);
        }

        /// <summary>
        /// Marks only the element at index; an index outside the list deselects every element.
        /// </summary>
        public void SelectByIndex(int index)
        {
            for (int i = 0; i < selectable.Count; i++)
            {
                if (i == index) selectable[i].AddToClassList("selected");
                else selectable[i].RemoveFromClassList("selected");
            }
        }
    }
}
