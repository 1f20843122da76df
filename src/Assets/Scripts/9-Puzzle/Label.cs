/*
 * In the editor, while not playing, sets the sibling TextMeshPro text and the tile and label
 * object names from the parent TileSmoother's number.
 */
using UnityEngine;
using TMPro;

[ExecuteAlways]
public class Label : MonoBehaviour
{
    TextMeshPro numberLabel;
    TileSmoother tileSmoother;

    void Awake()
    {
        numberLabel = GetComponent<TextMeshPro>();
        tileSmoother = GetComponentInParent<TileSmoother>();
    }

    private void Update()
    {
        // This runs only in edit mode, so during play the text and names keep whatever they were
        // last set to.
        if (!Application.isPlaying)
        {
            DisplayNumber();
            UpdateObjectName();
        }
    }

    public void DisplayNumber()
    {
        numberLabel.text = tileSmoother.number.ToString();
    }

    public void UpdateObjectName()
    {
        transform.parent.name = string.Format("Tile ({0})", tileSmoother.number);
        transform.name = string.Format("Label ({0})", tileSmoother.number);
    }
}
