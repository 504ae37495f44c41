/*
 * Spins a crown around its up axis and scales it with the hole.
 */
using UnityEngine;

public class HoleCrown : MonoBehaviour {

    [SerializeField]
    public EditorReferences references = new EditorReferences();

	void Update () {
		references.crownTransform.Rotate(references.crownTransform.up * references.rotationSpeed * Time.deltaTime);
	}

    public void SetSize(float ratio)
    {
        // Lerp clamps ratio to 0..1. For example, ratio 0.5 gives height 7.5 and scale 1.8.
        references.crownTransform.localPosition = Vector3.Lerp(Vector3.zero, new Vector3(0.0f, 15.0f, 0.0f), ratio);
        references.crownTransform.localScale = Vector3.Lerp(new Vector3(0.35f, 0.35f, 0.35f), new Vector3(3.25f, 3.25f, 3.25f), ratio);
    }

    [System.Serializable]
    public class EditorReferences
    {
        public float rotationSpeed;

        public Transform crownTransform;
    }
}
