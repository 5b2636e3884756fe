/*
 * Moves and turns a first-person player each frame from the mouse and movement axes. Yaw turns the
 * body, and pitch, held within ±89°, tilts the child camera. Movement follows the body's heading,
 * or the camera's when noclip is set. While the menu is open, Update does nothing. teleport sets
 * the position and the angles, and the next Update applies those angles.
 */
using UnityEngine;

public class FirstPersonController : MonoBehaviour
{
    public float moveSpeed = 5f;
    public float lookSpeed = 2f;
    public bool noclip;
    public Vector3 fakePosition;

    private bool menuOpen;
    private float yaw;
    private float pitch;
    private Transform eyes;

    void Start()
    {
        eyes = GetComponentInChildren<Camera>().transform;
    }

    void Update()
    {
        if (menuOpen)
        {
            return;
        }
        yaw += Input.GetAxis("Mouse X") * lookSpeed;
        pitch = Mathf.Clamp(pitch - Input.GetAxis("Mouse Y") * lookSpeed, -89f, 89f);
        transform.eulerAngles = new Vector3(0, yaw, 0);
        eyes.localEulerAngles = new Vector3(pitch, 0, 0);

        var move = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        Vector3 direction = (noclip ? eyes.rotation : transform.rotation) * move;
        transform.position += direction * (moveSpeed * Time.deltaTime);
    }

    public void teleport(Vector3 position, Vector3 eulerRotation)
    {
        transform.position = position;
        yaw = eulerRotation.y;
        // Maps 180..360 to -180..0, so an angle read from eulerAngles, such as 350, becomes -10
        // and fits the clamp range.
        pitch = eulerRotation.x > 180 ? eulerRotation.x - 360 : eulerRotation.x;
    }

    public void returnToFakePosition()
    {
        transform.position = fakePosition;
    }

    public void SetMenuState(bool open)
    {
        menuOpen = open;
    }
}
