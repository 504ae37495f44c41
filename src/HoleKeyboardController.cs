/*
 * Keyboard version of the joystick controller, with the same sphere-cast wall sliding and unstick
 * step. Keypad plus and minus change the hole's level and log it.
 */
using UnityEngine;

public class HoleKeyboardController : HoleController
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
		// move
		var input = new Vector3(0.0f, 0.0f, 0.0f);
		// Left wins over right and up wins over down when both keys are held, so each axis is -1,
		// 0 or 1.
		if (Input.GetKey(KeyCode.LeftArrow))
		{
			input.x = -1.0f;
		}
		else if (Input.GetKey(KeyCode.RightArrow))
		{
			input.x = 1.0f;
		}

		if (Input.GetKey(KeyCode.UpArrow))
		{
			input.z = 1.0f;
		}
		else if (Input.GetKey(KeyCode.DownArrow))
		{
			input.z = -1.0f;
		}

		if(Input.GetKeyDown(KeyCode.KeypadPlus))
		{
			_hole.SetLevel(_hole.Level + 1);
			Debug.Log("Set level " + _hole.Level);
		}

		if (Input.GetKeyDown(KeyCode.KeypadMinus))
		{
			_hole.SetLevel(_hole.Level - 1);
			Debug.Log("Set level " + _hole.Level);
		}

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

			// Dead holes use a radius reduced by 2 size units before scaling.
			float spherecastRadius = _hole.Size * 0.4f;
			if (_hole.IsDead)
				spherecastRadius = (_hole.Size - 2) * 0.4f;

			_translationRaycasts = Physics.SphereCastAll(_hole.CurrentPosition, spherecastRadius, _hole.ForwardDirection, move.magnitude * _hole.Speed, _wallLayer);
			if (_translationRaycasts.Length > 0)
			{
				foreach (var hit in _translationRaycasts)
				{
					move = Vector3.ProjectOnPlane(move, hit.normal);
				}
			}
			_hole.TranslatePosition(move * _hole.Speed);

			// Walls left the step near zero, so the raw input is applied only if nothing lies
			// within the radius ahead.
			if (input.sqrMagnitude > 0.0f && move.sqrMagnitude < 0.00000000001f && !Physics.Raycast(_hole.CurrentPosition, _hole.ForwardDirection, spherecastRadius, _wallLayer))
			{
				_hole.TranslatePosition(input * Time.deltaTime * JOYSTICK_SENSITIVITY);
			}
		}
	}
}
