/*
 * Keeps a structure's visible model as a child, remembering the first model's height so later
 * swaps reuse it with a new rotation.
 */
using UnityEngine;

public class StructureModel : MonoBehaviour
{
    private float yHeight;
    public void CreateModel(GameObject model)
    {
        GameObject newModel = Instantiate(model, transform);
        yHeight = newModel.transform.localPosition.y;
    }
    public void SwapModel(GameObject model, Quaternion rotation)
    {
        // CreateModel must run first, otherwise yHeight is 0.
        foreach (Transform t in transform)
        {
            Destroy(t.gameObject);
        }
        GameObject newModel = Instantiate(model, transform);
        newModel.transform.localPosition = new Vector3(0, yHeight, 0);
        newModel.transform.localRotation = rotation;
    }
}
