/*
 * Scrolls a texture by writing two curves, sampled over scaled time, into the offset part (z, w)
 * of a tiling/offset shader vector, while keeping the tiling (x, y) read back from the material.
 * Using Renderer.material gives this renderer its own material instance, so other renderers that
 * share the material do not scroll.
 */
using UnityEngine;

namespace NordeTix
{
	public class UvAnimation : MonoBehaviour
	{
		[SerializeField]
		private Renderer uvRenderer;
		[SerializeField]
		private AnimationCurve uvX;
		[SerializeField]
		private AnimationCurve uvY;
		private float time;
		[SerializeField]
		private float timeScale = 1.0f;
		[SerializeField]
		private string shaderVariableName = "_MainTex_ST";
		private int scaleOffsetID = -1;
		private Vector4 tilingOffset;

		void Awake()
		{
			scaleOffsetID = Shader.PropertyToID(shaderVariableName);
			time = 0.0f;
		}

		void Update()
		{
			// The curves are sampled before time advances, so the first frame uses time 0.
			float u = uvX.Evaluate(time);
			float v = uvY.Evaluate(time);
			time += Time.deltaTime * timeScale;

			tilingOffset = uvRenderer.material.GetVector(scaleOffsetID);
			tilingOffset.z = u;
			tilingOffset.w = v;
			uvRenderer.material.SetVector(scaleOffsetID, tilingOffset);
		}
	}
}
