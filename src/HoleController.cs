/*
 * Base controller that holds the Hole and the CanMove movement gate.
 */
using UnityEngine;

public class HoleController : MonoBehaviour
{
	bool _canMove;
	protected Hole _hole;

	public bool CanMove
	{
		get { return _canMove; }
		set { _canMove = value; }
	}

	protected virtual void Awake()
	{
		_hole = GetComponent<Hole>();
	}
}
