/*
 * Builds a grid of number cells under a holder object and lets callers tick cells by number index.
 * InitItems fills columns first, stops at maxNumbers, and stores cells in creation order, so the
 * index given to SetItemChecked matches the cell's number index.
 */
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;

public class AllNumbersBox : MonoBehaviour
{
    [SerializeField]
    int maxNumbers;

    [SerializeField]
    int gridWidth;

    [SerializeField]
    int gridHeight;

    [SerializeField]
    AllNumbersBoxItem boxItemPrefab;

    [SerializeField]
    float boxItemScale;

    [SerializeField]
    Vector2 itemSpacing;

    [SerializeField]
    GameObject itemsHolderGO;

    List<AllNumbersBoxItem> items;
    
    [Inspect]
    void Editor_DestroyItems()
    {
        AllNumbersBoxItem[] itemsToDelete = itemsHolderGO.GetComponentsInChildren<AllNumbersBoxItem>();

        foreach (AllNumbersBoxItem item in itemsToDelete)
        {
            DestroyImmediate(item.gameObject);
        }
    }

    [Inspect]
    void Editor_InitItems()
    {
        Editor_DestroyItems();
        InitItems();
    }

    public void InitFromController()
    {
        InitItems();
    }

    /// <summary>
    /// InitItems must have run first; the index follows creation order.
    /// </summary>
    public void SetItemChecked(int itemIndex)
    {
        items[itemIndex].SetChecked();
    }

    private void InitItems()
    {
        items = new List<AllNumbersBoxItem>();
        int itemCount = 0;

        for (int columnIndex = 0; columnIndex < gridWidth; columnIndex++)
        {
            for (int rowIndex = 0; rowIndex < gridHeight; rowIndex++)
            {
                // Example: gridWidth 5, gridHeight 15 and maxNumbers 75 put index 16 at column 1,
                // row 1; grid slots past maxNumbers are skipped.
                if (itemCount < maxNumbers)
                {
                    AllNumbersBoxItem boxItem = Instantiate(boxItemPrefab);
                    boxItem.transform.SetParent(itemsHolderGO.transform);
                    boxItem.transform.localScale = new Vector3(boxItemScale, boxItemScale, 1f);
                    float xPos = columnIndex * itemSpacing.x;
                    // Rows go downward, each one spacing.y below the last.
                    float yPos = rowIndex * -itemSpacing.y;
                    boxItem.transform.localPosition = new Vector3(xPos, yPos, 0f);
                    boxItem.InitFromController(itemCount, columnIndex);
                    items.Add(boxItem);
                    itemCount++;
                }
            }
        }
    }
}
