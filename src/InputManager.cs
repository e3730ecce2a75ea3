/*
 * Turns the left mouse button into grid events: each frame the cell under the pointer is found by
 * a ray onto the Ground layer, rounded to whole cells. A press hands that cell to OnMouseClick,
 * holding the button on later frames hands it to OnMouseHold, and the release calls OnMouseUp. The game manager
 * sets and clears these callbacks to choose the active tool.
 */
using System;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public Action<Vector3Int> OnMouseClick;
    public Action<Vector3Int> OnMouseHold;
    public Action OnMouseUp;

    private void Update()
    {
        Vector3Int? position = RaycastGround();
        if (position.HasValue && Input.GetMouseButtonDown(0))
        {
            OnMouseClick?.Invoke(position.Value);
        }
        else if (position.HasValue && Input.GetMouseButton(0))
        {
            OnMouseHold?.Invoke(position.Value);
        }
        if (Input.GetMouseButtonUp(0))
        {
            OnMouseUp?.Invoke();
        }
    }

    private Vector3Int? RaycastGround()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, LayerMask.GetMask("Ground")))
        {
            return Vector3Int.RoundToInt(hit.point);
        }
        return null;
    }
}
