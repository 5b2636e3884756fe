/*
 * A title and status label pair whose correct or incorrect class is switched by SetCorrectness.
 */
using UnityEngine.UIElements;

public class StatusElement : VisualElement
{
    private readonly Label titleLabel = new Label { name = "title" };
    private readonly Label statusLabel = new Label { name = "status" };

    public StatusElement()
    {
        AddToClassList("status");
        Add(titleLabel);
        Add(statusLabel);
    }

    public string title { get => titleLabel.text; set => titleLabel.text = value; }
    public string status { get => statusLabel.text; set => statusLabel.text = value; }

    public void SetCorrectness(bool correct)
    {
        // Removes the opposite class before adding, so after any call only the matching one of
        // correct and incorrect is set.
        RemoveFromClassList(correct ? "incorrect" : "correct");
        AddToClassList(correct ? "correct" : "incorrect");
    }
}
