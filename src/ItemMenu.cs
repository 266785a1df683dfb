/*
 * Inventory screen that lays out icons for the collected items in a rows by columns grid, sized
 * from the canvas, and previews whichever icon the EventSystem has selected. UpdateInventory
 * rebuilds the grid under a holder object created in Start, so it must not run before Start. Each
 * icon gets an ItemInMenu that keeps its sprite, display name and cell size, and on its own Start
 * shrinks the sprite to fit that cell. The gizmo draws the grid cells in the editor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ItemMenu : MonoBehaviour
{
    [SerializeField]
    private int rows = 3;
    [SerializeField]
    private int columns = 3;

    [SerializeField]
    private Vector2 offset = Vector2.zero;

    [SerializeField]
    private Vector2 scaling = Vector2.one;

    public Canvas canvas;
    EventSystem eSys;
    [Space(5f)]
    [Header("Selection")]
    [SerializeField]
    private Image selectionImage;
    [SerializeField]
    private Text selectionName;
    [SerializeField]
    private Text selectionInfo;

    private List<ItemInMenu> items = new List<ItemInMenu>();
    /// <summary>
    /// Holder for spawned icons, so rebuilding destroys only them and not the menu's other
    /// children.
    /// </summary>
    private Transform itemHolder;

    // Start is called before the first frame update
    void Start()
    {
        eSys = FindObjectOfType<EventSystem>();
        itemHolder = new GameObject().transform;
        itemHolder.parent = transform;
        itemHolder.localPosition = Vector3.zero;
    }

    // Update is called once per frame
    void Update()
    {
        // Clears the preview only when nothing is selected; a selected object without ItemInMenu
        // leaves the previous item shown.
        if(eSys.currentSelectedGameObject != null)
        {
            if (eSys.currentSelectedGameObject.GetComponent<ItemInMenu>() != null)
            {
                ItemInMenu item = eSys.currentSelectedGameObject.GetComponent<ItemInMenu>();
                selectionImage.sprite = item.referenceImage;
                selectionImage.color = new Color(1, 1, 1, 1);
                selectionName.text = item.itemName;
                selectionInfo.text = item.itemInfo;
            }
        }
        else
        {
            selectionImage.sprite = null;
            // Zero alpha hides the empty image.
            selectionImage.color = new Color(0,0,0,0);
            selectionName.text = "";
            selectionInfo.text = "";
        }
    }

    public void UpdateInventory()
    {
        items.Clear();
        // Destroy is deferred, so old icons remain until the frame ends while new ones are added.
        KillTheChildren(itemHolder);

        RectTransform panelRect = canvas.GetComponent<RectTransform>();

        // Cell size is the canvas rect divided by columns or rows, times scaleFactor and scaling;
        // a 900 by 600 rect with 3 by 3, scale 1 gives 300 wide and -200 high, the negative height
        // placing rows downward.
        float sizeX = panelRect.rect.width / columns * canvas.scaleFactor * scaling.x;
        float sizeY = panelRect.rect.height / rows * canvas.scaleFactor * -scaling.y;

        Vector2 defaultSize = new Vector2(sizeX, sizeY);

        GameData data = GameManager.instance.data;

        int i = 0;
        for (int y = 0; y < rows; y++)
        {
            for (int x = 0; x < columns; x++)
            {
                // Each cell steps by the cell size and the grid is shifted back by half of
                // size·(1+offset)·(count-1) to centre it on the object; in the example above with
                // offset 0, columns land at x -300, 0 and 300 and rows at y 200, 0 and -200
                // relative to the object.
                Vector2 pos = new Vector2(x * sizeX, y * sizeY) + (Vector2)transform.position - new Vector2((defaultSize.x + (defaultSize.x * offset.x)) * (columns - 1), (defaultSize.y + (defaultSize.y * offset.y)) * (rows - 1)) * .5f;
                // The break leaves only the inner loop, but i no longer advances, so every later
                // row breaks at once; items beyond rows·columns get no icon.
                if (i < data.itemsCollected.Count)
                {
                    // The prefab must carry an Image, which ItemInMenu.Start reads; SetParent with
                    // false keeps its local layout values.
                    GameObject newImage = Instantiate(Resources.Load<GameObject>("ItemPrefab"));
                    newImage.transform.SetParent(itemHolder, false);

                    ItemInMenu item = newImage.AddComponent<ItemInMenu>();
                    // itemsCollectedImages is indexed in step with itemsCollected, so it needs at
                    // least as many entries.
                    item.referenceImage = Resources.Load<Sprite>("items/" + data.itemsCollectedImages[i]);
                    item.itemName = data.itemsCollected[i];
                    // Absolute values, since the cell height is negative.
                    item.maxSize = new Vector2(Mathf.Abs(defaultSize.x), Mathf.Abs(defaultSize.y));
                    newImage.transform.position = pos;

                    // Drops the last two underscore-separated parts, so "key_red_3_7" shows as
                    // "key_red"; a name with fewer than two underscores gives LastIndexOf -1 and
                    // Remove throws ArgumentOutOfRangeException.
                    int removeIndex = item.itemName.LastIndexOf("_");
                    item.itemName = item.itemName.Remove(removeIndex);
                    removeIndex = item.itemName.LastIndexOf("_");
                    item.itemName = item.itemName.Remove(removeIndex);
                }
                else break;
                i++;
            }
        }
    }

    private void KillTheChildren(Transform of)
    {
        if(of != null)
        {
            if (of.childCount > 0)
            {
                // Destroy is deferred, so childCount and indices stay fixed during the loop and
                // every child is reached.
                for (int i = 0; i < of.childCount; i++)
                {
                    Destroy(of.GetChild(i).gameObject);
                }
            }
        }
    }

    [Serializable]
    private class ItemInMenu : MonoBehaviour
    {
        public Sprite referenceImage;
        public string itemName;
        public Vector2 maxSize;
        public string itemInfo;

        private void Start()
        {
            Image image = GetComponent<Image>();
            image.sprite = referenceImage;
            image.SetNativeSize();

            // Sprites smaller than the cell keep native size; a 400 by 100 sprite in a 300 by 200
            // cell is scaled by 0.75 to 300 by 75, and a 100 by 400 sprite by 0.5 to 50 by 200.
            bool isByWidth = true;
            bool isByHeight = true;
            if (image.rectTransform.rect.width > maxSize.x)
            {
                isByWidth = false;
            }
            else if (image.rectTransform.rect.height > maxSize.y)
            {
                isByHeight = false;
            }

            if (!isByWidth)
            {
                float mod = maxSize.x / image.rectTransform.rect.width;
                image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, maxSize.x);
                image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, image.rectTransform.rect.height * mod);
                // When fitting the width still leaves it too tall, the size is reset and fitted to
                // the height instead.
                if (image.rectTransform.rect.height > maxSize.y)
                {
                    image.SetNativeSize();
                    mod = maxSize.y / image.rectTransform.rect.height;
                    image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, maxSize.y);
                    image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, image.rectTransform.rect.width * mod);
                }
            }
            else if (!isByHeight)
            {
                float mod = maxSize.y / image.rectTransform.rect.height;
                image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, maxSize.y);
                image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, image.rectTransform.rect.width * mod);
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (canvas != null)
        {
            RectTransform panelRect = canvas.GetComponent<RectTransform>();

            float sizeX = panelRect.rect.width / columns * canvas.scaleFactor * scaling.x;
            // Height is not negated here, so the gizmo grid is mirrored vertically about the
            // object and covers the same cells as UpdateInventory only when offset.y is zero.
            float sizeY = panelRect.rect.height / rows * canvas.scaleFactor * scaling.y;

            float xs = 0;
            float ys = 0;

            Vector2 defaultSize = new Vector2(sizeX, sizeY);

            for (int i = 0; i < rows; i++)
            {
                ys = (float)i / (float)rows;
                for (int j = 0; j < columns; j++)
                {
                    xs = (float)j / (float)columns;
                    // Red follows the row fraction, green the column fraction and blue their
                    // average.
                    Gizmos.color = new Color(ys, xs, (ys + xs) * .5f);
                    Gizmos.DrawWireCube(new Vector2(j * sizeX, i * sizeY) + (Vector2)transform.position - new Vector2((defaultSize.x + (defaultSize.x * offset.x)) * (columns - 1), (defaultSize.y + (defaultSize.y * offset.y)) * (rows - 1)) * .5f, defaultSize);
                }
            }
        }
    }
}
