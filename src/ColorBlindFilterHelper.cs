/*
 * Each frame, Space toggles the sibling ColorBlindFilter's difference view and Tab steps its mode
 * forward, using the filter reference cached in Start.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(ColorBlindFilter))]
public class ColorBlindFilterHelper : MonoBehaviour
{

    ColorBlindFilter cbf;


    void Start()
    {
        // get the color blind filter
        cbf = GetComponent<ColorBlindFilter>();
    }
    
    void Update()
    {
        // used for testing with space and tab
        if (Input.GetKeyDown(KeyCode.Space))
            cbf.showDifference = !cbf.showDifference;

        if (Input.GetKeyDown(KeyCode.Tab))
        {
            var newMode = (int)cbf.mode;
            newMode++;
            // Wrapping skips Normal (0): from Achromatomaly (8) the value reaches
            // SizeOfColorBlindMode (9) and resets to Protanopia (1), so Tab never returns to
            // Normal.
            if (newMode >= (int)ColorBlindMode.SizeOfColorBlindMode)
                newMode = (int)ColorBlindMode.Protanopia;
            cbf.mode = (ColorBlindMode)newMode;
        }
    }
}
