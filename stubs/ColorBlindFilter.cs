// Stand-in for the colour-blind image effect (ColorBlindFilter): the effect itself is rendering, so this
// only holds the settings that ColorBlindFilterHelper steps.
using UnityEngine;

public class ColorBlindFilter : MonoBehaviour {
    public ColorBlindMode mode = ColorBlindMode.Normal;
    public bool showDifference = false;
}
