/*
 * Moves and turns a hole from joystick axes. A sphere cast against InvisibleWall removes the part
 * of each step that points into a wall, so the hole slides along it.
 */
using UnityEngine;

public class HoleJoystickController : HoleController
{
    private const float JOYSTICK_SENSITIVITY = 12.5f;

    private LayerMask _wallLayer;

    private RaycastHit[] _translationRaycasts;

    private void Start()
    {        
        _wallLayer = LayerMask.GetMask("InvisibleWall");
    }

    void Update()
    {
        var input = new Vector3(CnControls.CnInputManager.GetAxis("Horizontal"), 0.0f, CnControls.CnInputManager.GetAxis("Vertical"));

        // rotation
        if (Mathf.Abs(input.x) > 0.0f || Mathf.Abs(input.z) > 0.0f)
        {
            var rot = Quaternion.Euler(new Vector3(0.0f, MathUtils.Vector2ToAngle(new Vector2(-input.x, input.z)), 0.0f));
            _hole.SetRotation(rot);            
        }

        if (CanMove)
        {
            // translation
            var move = input * Time.deltaTime * JOYSTICK_SENSITIVITY;

            // For example, size 5 gives radius 2, and the same hole while dead gives 1.2.
            float spherecastRadius = _hole.Size * 0.4f;
            if (_hole.IsDead)
                spherecastRadius = (_hole.Size - 2) * 0.4f;

            _translationRaycasts = Physics.SphereCastAll(_hole.CurrentPosition, spherecastRadius, _hole.ForwardDirection, move.magnitude * _hole.Speed, _wallLayer);
            if (_translationRaycasts.Length > 0)
            {
                foreach (var hit in _translationRaycasts)
                {
                    // Projecting onto each hit's plane removes the motion into that wall.
                    move = Vector3.ProjectOnPlane(move, hit.normal);
                }
            }
            _hole.TranslatePosition(move * _hole.Speed);

            // When input exists but walls cancelled the step, a short ray ahead decides whether to
            // apply the raw, unscaled input step so the hole does not stay stuck.
            if (input.sqrMagnitude > 0.0f && move.sqrMagnitude < 0.00000000001f && !Physics.Raycast(_hole.CurrentPosition, _hole.ForwardDirection, spherecastRadius, _wallLayer))
            {
                _hole.TranslatePosition(input * Time.deltaTime * JOYSTICK_SENSITIVITY);
            }
        }
    }
}
