// Stand-in for the screen-transition script the game uses between its cameras: not that script.
// Headless, there is nothing to draw, so a wipe just hands the view from one camera to the other
// once the given time has passed on the engine stand-in's clock.
using System.Collections;
using UnityEngine;

public class ScreenWipe : MonoBehaviour
{
	public enum ZoomType { In, Out }

	public static ScreenWipe use;

	void Awake()
	{
		use = this;
	}

	public IEnumerator ShapeWipe(Camera cam1, Camera cam2, float time, ZoomType zoom, Mesh mesh, float rotateAmount, AnimationCurve curve = null)
	{
		yield return new WaitForSeconds(time);
		cam1.enabled = false;
		cam2.enabled = true;
	}

	/// <summary>Runs ShapeWipe with a random mesh, zoom and rotation.</summary>
	public IEnumerator DoRandomShapeWipe(Camera cam1, Camera cam2, float time, Mesh[] meshes)
	{
		ZoomType zoom = Random.Range(0, 2) == 0 ? ZoomType.In : ZoomType.Out;
		yield return StartCoroutine(ShapeWipe(cam1, cam2, time, zoom, meshes[Random.Range(0, meshes.Length)], Random.Range(-180f, 180f)));
	}
}
