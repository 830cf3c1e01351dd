/*
 * Keeps this UI element over a tracked world transform. SetValue stores the target and fills the
 * country sprite and name label, and it must run before LateUpdate reads the target. LateUpdate
 * projects the target through the main camera each frame.
 */
using UnityEngine;

public class CopyTransform : MonoBehaviour
{
    private Transform transformToCopy;

    private Camera camera;

    private Vector3 screenPos;

    [SerializeField]
    private UISprite countrySpr;

    [SerializeField]
    private UILabel nameLbl;

    private void LateUpdate()
    {
        screenPos = Camera.main.WorldToScreenPoint(transformToCopy.position);

        // Moves the origin to the screen centre. Example: on a 1920x1080 screen, pixel (960, 540)
        // becomes (0, 0).
        screenPos = new Vector3(screenPos.x - Screen.width / 2, screenPos.y - Screen.height / 2, 0);

        screenPos *= UIScreenController.Instance.root.pixelSizeAdjustment;

        transform.localPosition = screenPos;
    }

    public void SetValue(Transform trans, Camera camera, string country, string name)
    {
        transformToCopy = trans;
        this.camera = camera;
        countrySpr.spriteName = country + "@2x";
        nameLbl.text = name;
    }
}
