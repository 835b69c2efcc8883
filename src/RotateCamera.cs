/*
 * Moves the object with WASD and turns it by dragging the mouse or a touch. Update moves first,
 * then passes mouse or touch deltas to Rotate, which changes yaw and pitch and clamps pitch.
 */
using LanroBex.EditorTools;
using UnityEngine;

public class RotateCamera : MonoBehaviour
{
    [SerializeField] private float MoveSpeed = 0.2f;
    [SerializeField] private float RotateSpeed = 0.2f;

    private Vector2 MousePos;

    private void Update()
    {
        if (Input.GetKey(KeyCode.W))
        {
            // Steps toward the point one unit ahead in local space, at most MoveSpeed units per
            // second, then restores the height so forward and back stay level even when pitched
            // down.
            Vector3 targetPos = Vector3.MoveTowards(transform.position,
                transform.TransformPoint(Vector3.forward), MoveSpeed * Time.deltaTime);
            targetPos.y = transform.position.y;
            transform.position = targetPos;
        }
        else if (Input.GetKey(KeyCode.S))
        {
            Vector3 targetPos = Vector3.MoveTowards(transform.position,
                transform.TransformPoint(Vector3.back), MoveSpeed * Time.deltaTime);
            targetPos.y = transform.position.y;
            transform.position = targetPos;
        }
        if (Input.GetKey(KeyCode.A))
        {
            // Sideways moves need no height lock: with roll forced to zero, the local right axis
            // stays horizontal.
            transform.position = Vector3.MoveTowards(transform.position,
                transform.TransformPoint(Vector3.left), MoveSpeed * Time.deltaTime);
        }
        else if (Input.GetKey(KeyCode.D))
        {
            transform.position = Vector3.MoveTowards(transform.position,
                transform.TransformPoint(Vector3.right), MoveSpeed * Time.deltaTime);
        }

        if (Input.GetKey(KeyCode.Mouse0))
        {
            UpdateMouse();
        }
        else
        {
            // Zero marks that no drag is in progress, so the next press starts a fresh delta.
            MousePos = Vector2.zero;
        }

        // Touch rotation is applied on top of any mouse rotation in the same frame.
        if (Input.touchCount > 0)
        {
            UpdateTouch();
        }
    }


    private void UpdateMouse()
    {

        // The first frame of a drag gives a zero delta; a cursor really at the screen origin is
        // also read as a new drag.
        if (MousePos == Vector2.zero)
        {
            MousePos = Input.mousePosition;
        }

        Vector2 delta = (Vector2)Input.mousePosition - MousePos;
        MousePos = Input.mousePosition;
        Rotate(delta);
    }

    private void UpdateTouch()
    {
        Vector2 delta = Input.touches[0].deltaPosition;

        Rotate(delta);
    }

    private void Rotate(Vector2 delta)
    {

        Vector3 eulerAngles = transform.eulerAngles;
        eulerAngles.y += delta.x * RotateSpeed;
        // Dragging up lowers pitch, tilting the view up; 10 pixels at RotateSpeed 0.2 is 2
        // degrees.
        eulerAngles.x += delta.y * -RotateSpeed;
        // Pitch stays between 0 and 80 degrees, so the view can look level or downward but never
        // up.
        eulerAngles.x = Mathf.Clamp(eulerAngles.x, 0f, 80f);
        eulerAngles.z = 0f;
        transform.eulerAngles = eulerAngles;
    }
}
