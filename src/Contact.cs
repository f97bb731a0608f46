using UnityEngine;

public class Contact : MonoBehaviour {

    // slot of this object's colour in the current palette
    public int colorIndex;
}
