/*
 * Holds colour palettes grouped by type and recolours the scene when the palette changes. Static
 * indices select a type, a palette within it and the background entry. SwitchPalette() advances
 * the palette and starts coroutines that fade the background, every enemy and the pickup to their
 * new colours, each object choosing its entry through its Contact colorIndex.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Palette {
    public Color[] colors;
}

[System.Serializable]
public class PalettesByType {
    public Palette[] palettes;
}

public class ColorManager : MonoBehaviour {
    public static int curPaletteIndex;
    public static int curCBTypeIndex = 0;
    public static int curScreenColor;
    public PalettesByType[] cbPalettesList;    
    
    /// <summary>
    /// Only sets the index; colours are not refreshed until UpdateColors runs from the
    /// parameterless overload.
    /// </summary>
    public void SwitchPalette(int newIndex) {
        curPaletteIndex = newIndex;
    }

    public void SwitchPalette() {
        curPaletteIndex++;
        // Wraps to the first palette of the current type: with 3 palettes, index 2 advances to 3
        // and resets to 0.
        if (curPaletteIndex >= cbPalettesList[curCBTypeIndex].palettes.Length) {
            curPaletteIndex = 0;
        }

        UpdateColors();
    }
    
    /*******************************************
     * Switching Colors
     *******************************************/
    private void UpdateColors(){
        StartCoroutine( SwitchBGColor(0.25f) );
        SwitchEnemyColor();
        SwitchPickupColor();
    }
    
    //bg color should lerp a little
    private IEnumerator SwitchBGColor(float totalT)
    {
        float t = 0f;
        Color initColor = Camera.main.backgroundColor;
        Color endColor = cbPalettesList[curCBTypeIndex].palettes[curPaletteIndex].colors[curScreenColor];
        
        while( t < totalT )
        {
            Camera.main.backgroundColor = Color.Lerp( initColor, endColor, t/totalT );
            t += Time.deltaTime;
            yield return null;
        }
        
        // Assigns the exact end colour, since the loop stops before t/totalT reaches 1.
        Camera.main.backgroundColor = endColor;
    }
    
    private void SwitchEnemyColor()
    {
        GameObject[] gos = GameObject.FindGameObjectsWithTag( "Enemy" );
        foreach( GameObject go in gos ){
            SpriteRenderer sr = go.GetComponentInChildren<SpriteRenderer>();
            // Each enemy keeps its own palette slot, so it takes the colour at the same position
            // in the new palette.
            Color endColor = cbPalettesList[curCBTypeIndex].palettes[curPaletteIndex].colors[ go.GetComponent<Contact>().colorIndex ];
            StartCoroutine( LerpColor( sr, endColor, 0.5f) );
        }
    }
    
    private void SwitchPickupColor()
    {
        // Only the first object found with the Pickup tag is recoloured; if none is found, nothing
        // changes.
        GameObject go = GameObject.FindGameObjectWithTag( "Pickup" );
        if( go != null ){
            SpriteRenderer sr = go.GetComponentInChildren<SpriteRenderer>();
            Color endColor = cbPalettesList[curCBTypeIndex].palettes[curPaletteIndex].colors[ go.GetComponent<Contact>().colorIndex ];
            StartCoroutine( LerpColor( sr, endColor, 0.5f) );
        }
    }
    
    //lerps color from current color
    private IEnumerator LerpColor( SpriteRenderer sr, Color endColor, float totalT )
    {
        float t = 0f;
        Color initColor = sr.color;
        
        while( t < totalT )
        {
            sr.color = Color.Lerp( initColor, endColor, t/totalT);
            t += Time.deltaTime;
            yield return null;
        }
        
        sr.color = endColor;
    }
    
    /*******************************************
     * Utility
     *******************************************/
    //helper function for when we are comparing colors
    public int GetColorIndex( Color c ){
        // Uses exact Color equality against the current palette; returns -1 when no entry matches,
        // so callers must check for it.
        for( int i = 0; i < cbPalettesList[curCBTypeIndex].palettes[curPaletteIndex].colors.Length; i++ ){
            if( cbPalettesList[curCBTypeIndex].palettes[curPaletteIndex].colors[i].Equals( c )){
                return i;
            }
        }
        
        return -1;
    }
}
