using UnityEngine.UIElements;

/// <summary>One fluid need of a machine: "direction fluid message", marked correct or incorrect.</summary>
public class ConnectionPointStatusElement : StatusElement
{
    private readonly Label fluidLabel = new Label { name = "fluid" };

    public ConnectionPointStatusElement()
    {
        Insert(1, fluidLabel);
    }

    public string direction { get => title; set => title = value; }
    public string fluid { get => fluidLabel.text; set => fluidLabel.text = value; }
    public string msg { get => status; set => status = value; }
}
