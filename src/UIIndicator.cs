/*
 * Shows an on-screen arrow and name for one Hole target while that target is outside the main
 * camera's view. UpdatePosition is called externally. It hides the indicator when the target is
 * visible or dead. Otherwise it rotates the arrow toward the target and pins the indicator's
 * anchors to a clamped point near the screen edge.
 */
using UnityEngine;
using UnityEngine.UI;

# pragma warning disable 0649

public class UIIndicator : MonoBehaviour
{
    public RectTransform rectTransform;
    public Text nameText;
    public Image arrowImage;

    private Camera _mainCamera;
    private Hole _target = null;

    private void Awake()
    {
        _mainCamera = Camera.main;
    }

    public void SetTarget(Hole target)
    {
        _target = target;
        nameText.text = target.Pseudo;
        nameText.color = target.CurrentSkinParameters.mainColor;
        arrowImage.color = target.CurrentSkinParameters.mainColor;
    }

    public void UpdatePosition()
    {
        // With no target set yet, the indicator is left as it is.
        if (!_target) return;
        if (_target.IsDead)
        {
            gameObject.SetActive(false);
            return;
        }
        
        var position = _target.transform.position;
        
        // Limit tracking only on the area of the main camera
        if (position.z < _mainCamera.transform.position.z - 15)
        {
            // A target more than 15 units behind the camera on z is pulled forward to 15 units
            // behind, and the viewport point is computed from that adjusted position.
            position.z = _mainCamera.transform.position.z - 15;
        }

        // Use viewport to find if the target is off screen
        var pos = _mainCamera.WorldToViewportPoint(position);
        if (pos.x >= 0 && pos.x <= 1 && pos.y >= 0 && pos.y <= 1)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        // Orient to target
        rectTransform.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, MathUtils.Vector2ToAngle(pos) + 180));

        // Clamp position on screen
        pos.x = Mathf.Clamp(pos.x, 0.05f, 0.95f);
        // The y range starts at 0.1 rather than 0.05, which keeps the indicator farther from the
        // bottom edge than from the other edges.
        pos.y = Mathf.Clamp(pos.y, 0.1f, 0.95f);
        // Setting anchorMin and anchorMax to the same viewport point places the indicator at that
        // fraction of its parent rect.
        rectTransform.anchorMin = new Vector2(pos.x, pos.y);
        rectTransform.anchorMax = new Vector2(pos.x, pos.y);
    }
}
