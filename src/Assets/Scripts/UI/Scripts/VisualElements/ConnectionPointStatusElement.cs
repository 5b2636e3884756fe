/*
 * A StatusElement with an extra fluid label, exposing title and status as direction and msg.
 */
using UnityEngine.UIElements;

public class ConnectionPointStatusElement : StatusElement
{
    private readonly Label fluidLabel = new Label { name = "fluid" };

    public ConnectionPointStatusElement()
    {
        // The base constructor has already added title and status, so index 1 puts the fluid label
        // between them.
        Insert(1, fluidLabel);
    }

    public string direction { get => title; set => title = value; }
    public string fluid { get => fluidLabel.text; set => fluidLabel.text = value; }
    public string msg { get => status; set => status = value; }
}
