using UnityEngine;

/// <summary>
/// The title screen's start object; only there while the title screen is up.
/// </summary>
public class ContactInitGame : MonoBehaviour {
}
