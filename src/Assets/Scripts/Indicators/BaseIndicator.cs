using UnityEngine;

// SetState with updateAfterwards false leaves the switch to the next frame; Init and OverrideState switch at once.
public class BaseIndicator : MonoBehaviour
{
    public GameObject onObject;
    public GameObject offObject;
    public bool state;

    public void Init(bool state)
    {
        OverrideState(state);
    }

    public void SetState(bool state, bool updateAfterwards = true)
    {
        this.state = state;
        if (updateAfterwards)
        {
            show();
        }
    }

    public void OverrideState(bool state)
    {
        this.state = state;
        show();
    }

    void Update()
    {
        show();
    }

    private void show()
    {
        if (onObject != null) onObject.SetActive(state);
        if (offObject != null) offObject.SetActive(!state);
        var light = GetComponent<Light>();
        if (light != null) light.enabled = state;
    }
}
