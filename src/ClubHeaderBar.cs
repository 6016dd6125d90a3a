/*
 * Lays out a table header sprite. It matches the header's width and x to a given background
 * sprite, places vertical column dividers from pixel offsets, and centers two column labels within
 * the resulting columns. Awake caches the sprite on the same GameObject and creates the lists that
 * every other member reads. Row code reads the layout back through width, numColumns,
 * GetColumnDividerPosition, GetColumnDataPosition and GetColumnWidth, so SetHeaderColumnSizes has
 * to run before any row lays itself out.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClubHeaderBar : MonoBehaviour {
    public UISprite columnDivider;
    public UILabel labelColumn01;
    public UILabel labelColumn02;
    private UISprite headerBG;
    /// <summary>
    /// Dividers in left-to-right order. Index 0 is the columnDivider sprite itself and the rest are
    /// its clones. The list is filled on the first SetHeaderColumnSizes call.
    /// </summary>
    private List<UISprite> columnDividers;
    /// <summary>
    /// Width of each column as computed by the last SetHeaderColumnSizes call; GetColumnWidth reads
    /// it.
    /// </summary>
    private List<float> columnWidths;

    public int width {
        get {
            return headerBG.width;
        }
    }
    public float centerOffset {
        get {
            return headerBG.transform.localPosition.x;
        }
    }
    public int numColumns {
        get {
            // N dividers split the header into N+1 columns. After Awake and before the first
            // layout this is 1.
            return columnDividers.Count + 1;
        }
    }

    void Awake() {
        headerBG = base.gameObject.GetComponent<UISprite>();
        columnDividers = new List<UISprite>();
        columnWidths = new List<float>();
    }
    void Update() {
    }
    public void SetHeaderColor(Color newColor) {
        headerBG.color = newColor;
    }
    public void SetHeaderColumnSizes(UISprite clubBG, int columns, ref int[] columnWidths_NGUIPixels) {
        headerBG.width = clubBG.width;
        headerBG.transform.localPosition = new Vector3(clubBG.transform.localPosition.x, headerBG.transform.localPosition.y, 0);

        // Dividers are built only while the list is empty. The count fixed here (columns-1, and at
        // least the original sprite) stays for later calls even if columns changes.
        if (columnDividers.Count == 0) {
            columnDivider.transform.localPosition = Vector3.zero;
            columnDivider.transform.localScale = Vector3.one;
            columnDivider.height = headerBG.height;
            columnDividers.Add(columnDivider);
            for (int i = 1; i < columns - 1; i++) {
                GameObject clone = Instantiate(columnDivider.gameObject);
                clone.transform.parent = columnDivider.transform.parent;
                clone.transform.localPosition = Vector3.zero;
                clone.transform.localScale = Vector3.one;
                clone.GetComponent<UISprite>().height = headerBG.height;
                columnDividers.Add(clone.GetComponent<UISprite>());
            }
        }

        // Each array value is the divider's offset from the header's left edge, not a cumulative
        // width. For example, with width 600 and {200}, the single divider lands at -300+200 =
        // -100.
        int usedWidth = 0;
        for (int i = 0; i < columns; i++) {
            // Stops once the used width reaches the header width or the dividers run out. Past the
            // end of the array, a divider goes to the right edge.
            if (usedWidth >= headerBG.width || i >= columnDividers.Count) {
                break;
            }
            if (i < columnWidths_NGUIPixels.Length) {
                columnDividers[i].transform.localPosition = new Vector3(headerBG.width / 2 * -1 + columnWidths_NGUIPixels[i], 0, 0);
                usedWidth += columnWidths_NGUIPixels[i];
            } else {
                int remainingWidth = headerBG.width - usedWidth;
                columnDividers[i].transform.localPosition = new Vector3(headerBG.width / 2 * -1 + remainingWidth, 0, 0);
                usedWidth += remainingWidth;
            }
        }

        float columnEnd = 0;
        float columnStart = 0;
        float columnCenter = 0;
        List<GameObject> labels = new List<GameObject>();
        labels.Add(labelColumn01.gameObject);
        labels.Add(labelColumn02.gameObject);
        columnWidths.Clear();
        // Column i spans from divider i-1 (or the left edge) to divider i (or the right edge).
        // With width 600 and {200}, column 0 is -300..-100 (width 200, center -200) and column 1
        // is -100..300 (width 400, center 100).
        for (int i = 0; i < columns; i++) {
            if (i - 1 < 0) {
                // Integer division: an odd width such as 601 gives a half-width of 300.
                columnStart = headerBG.width / 2 * -1;
            } else {
                columnStart = headerBG.width / 2 * -1 + columnWidths_NGUIPixels[i - 1];
            }
            if (i + 1 >= columns) {
                columnEnd = headerBG.width / 2;
            } else {
                columnEnd = headerBG.width / 2 * -1 + columnWidths_NGUIPixels[i];
            }
            columnWidths.Add(columnEnd - columnStart);
            columnCenter = (columnEnd - columnStart) / 2f + columnStart;
            SetLabelToXPosition(columnCenter, labels[i]);
        }
    }
    private void SetLabelToXPosition(float newXPosition, GameObject label) {
        label.transform.localPosition = new Vector3(newXPosition, label.transform.localPosition.y, label.transform.localPosition.z);
    }
    /// <summary>
    /// An out-of-range index returns Vector3.zero instead of throwing.
    /// </summary>
    public Vector3 GetColumnDividerPosition(int index) {
        if (index < 0 || index >= columnDividers.Count) {
            return Vector3.zero;
        }
        return columnDividers[index].gameObject.transform.localPosition;
    }
    /// <summary>
    /// Returns the label's current position, so it reflects the centering done by
    /// SetHeaderColumnSizes. Any index other than 0 or 1 yields Vector3.zero.
    /// </summary>
    public Vector3 GetColumnDataPosition(int index) {
        if (index == 0) {
            return labelColumn01.transform.localPosition;
        }
        if (index == 1) {
            return labelColumn02.transform.localPosition;
        }
        return Vector3.zero;
    }
    public float GetColumnWidth(int index) {
        if (index < 0 || index >= columnWidths.Count) {
            return 0;
        }
        return columnWidths[index];
    }
}
