using UnityEngine;

/// <summary>
/// Has no behaviour of its own.
/// </summary>
public class AvatarBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
}
