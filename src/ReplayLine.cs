/*
 * Records the mouse path during play and replays it as a growing drawing. InitLine must run first,
 * because it opens the segment that Update fills with points. CreateNewSeg closes a segment and
 * opens one joined to it, and EndLine closes the last. DrawLines then gives each segment its own
 * LineRenderer child, and Grow scales this object from zero to full size. Segment colors come from
 * the ColorManager palette entry for the current screen color.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReplayLine : MonoBehaviour {

	public Material mat;
	/// <summary>
	/// Set when the growth starts and cleared by DestroyLines.
	/// </summary>
	public bool isReplaying = false;

    List<LineSegment> segs = new List<LineSegment>();
    LineSegment curSeg;

    ColorManager cm;
    GameManager gm;
    Vector3 lastPos;

    float threshold = 0.001f;
    int segNodeCount = 0;

    void Start () {
        cm = FindObjectOfType<ColorManager>();
        gm = FindObjectOfType<GameManager>();
    }

    public void InitLine () {
        transform.localScale = Vector3.zero;
        segs.Clear();
        curSeg = null;
        CreateNewSeg();
    }

    public void EndLine () {
        curSeg.endColor = cm.cbPalettesList[ColorManager.curCBTypeIndex].palettes[ColorManager.curPaletteIndex].colors[ColorManager.curScreenColor];
        segs.Add(curSeg);

        DrawLines();
    }

    public void CreateNewSeg () {
        Color color = cm.cbPalettesList[ColorManager.curCBTypeIndex].palettes[ColorManager.curPaletteIndex].colors[ColorManager.curScreenColor];
        LineSegment newSeg = new LineSegment();

        if (curSeg != null) {
            segs.Add(curSeg);
            // Starting with the previous segment's last point keeps consecutive renderers joined.
            newSeg.nodes.Add(curSeg.nodes[curSeg.nodes.Count-1]);
        }

        // For example, 53 stored segments lose the three oldest.
        if (segs.Count > 50) {
            // Remove the oldest segments if we're beyond the limit
            int numToRemove = segs.Count - 50;
            segs.RemoveRange(0, numToRemove);
        }

        curSeg = newSeg;
        // The end color stays the start color unless EndLine overwrites it on the final segment.
        curSeg.startColor = color;
        curSeg.endColor = color;
    }

    void Update () {
        if (GameManager.isRunning) {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Zeroing z keeps nodes on the drawing plane rather than at the camera's depth.
            mousePos.z = 0;
            float dist = Vector3.Distance(lastPos, mousePos);

            // Moves of 0.001 units or less are dropped, so a still mouse adds no points.
            if (dist <= threshold) { return; }

            lastPos = mousePos;
            curSeg.nodes.Add(mousePos);
        }
    }

    void DrawLines() {
        foreach (LineSegment seg in segs) {
            foreach (Vector3 node in seg.nodes) {
                segNodeCount++;
            }
        }

        for (int i=0; i<segs.Count; i++) {
            // segs.Count should equal the number of line renderers we need
            GameObject lGo = new GameObject();

            lGo.transform.SetParent(transform);

            LineRenderer renderer = lGo.AddComponent<LineRenderer>();
            // Local positions under this parent let the scaling in Grow enlarge the whole drawing.
            renderer.useWorldSpace = false;
            renderer.material = mat;
            // Later segments draw over earlier ones.
            renderer.sortingOrder = i;
            renderer.numPositions = segs[i].nodes.Count;
            renderer.startWidth = 0.1f;
            renderer.endWidth = 0.1f;
            renderer.startColor = segs[i].startColor;
            renderer.endColor = segs[i].endColor;
            renderer.SetPositions(segs[i].nodes.ToArray());
        }

        StartCoroutine(Grow(2f));
    }

    IEnumerator Grow(float totalT) {
        isReplaying = true;

        Cursor.visible = false;

        Vector3 initScale = Vector3.zero;
        Vector3 maxScale = Vector3.one;

        float t = 0;

        while (t < totalT) {
            transform.localScale = Vector3.Lerp(initScale, maxScale, t/totalT);
            t += Time.deltaTime;
            yield return null;
        }

        Cursor.visible = true;
    }

    public void DestroyLines() {
        gm.UninitUI();

        // Finds every LineRenderer in the scene, not only this object's children.
        LineRenderer[] rL = FindObjectsOfType<LineRenderer>();

        foreach (LineRenderer line in rL) {
            Destroy(line.gameObject);
        }

        isReplaying = false;
    }

}
