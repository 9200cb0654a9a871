using UnityEngine;

public class TextMeshScaler : MonoBehaviour
{
	public tk2dTextMesh textMesh;
	[SerializeField] float maxWidth;
	Renderer textRenderer;

	void Awake()
	{
		if (textMesh == null)
			textMesh = GetComponent<tk2dTextMesh>();

		textRenderer = textMesh.GetComponent<Renderer>();
	}

	public void UpdateScale()
	{
		// A parent can call this from its own OnEnable, before this object's Awake has run.
		if (textRenderer == null)
			textRenderer = textMesh.GetComponent<Renderer>();

		// Dividing by scale.x gives the width at scale 1. With a 4-unit maxWidth and a 5-unit
		// natural width, the scale becomes 0.8. It never goes above 1.
		textMesh.scale = Mathf.Min(maxWidth / (textRenderer.bounds.size.x / textMesh.scale.x), 1) * Vector2.one;
	}

	public void SetText(string text)
	{
		textMesh.text = text;
		// Commit rebuilds the mesh so that renderer bounds reflect the new text before scaling.
		textMesh.Commit();
		UpdateScale();
	}
}
