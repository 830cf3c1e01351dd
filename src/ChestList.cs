/*
 * Builds a row of eight ChestCell slots and gives each slot its state from the silver chest
 * container count. The row scrolls one slot width at a time with arrow buttons. Init must run
 * first because Refresh and both scroll handlers use the cells array. firstId tracks the leftmost
 * visible slot, and target keeps the spring destination so that scroll steps add up.
 */
using UnityEngine;
public class ChestList : MonoBehaviour {

    const int max = 8;

    [SerializeField]
    private UIPanel scrollView;
    [SerializeField]
    private GameObject chestCellPrefab;
    [SerializeField]
    private UITable table;
    [SerializeField]
    private GameObject leftArrow;
    [SerializeField]
    private GameObject rightArrow;
    [SerializeField]
    private float strength;
    ChestCell[] cells;
    int firstId;
    bool springing;
    Vector3 target;

	public void Init()
    {
        GameObject cell = null;
        cells = new ChestCell[max];
        for (int i = 0; i < max;i++ )
        {
            cell = NGUITools.AddChild(table.gameObject,chestCellPrefab);
            // Zero-padded names from 000 to 007 keep alphabetical order the same as index order.
            cell.name = string.Format("{0:000}", i);
            ChestCell chestCell = cell.GetComponent<ChestCell>();
            chestCell.InitValue(this);
            cells[i] = chestCell;
        }

        // Positions are laid out before target is taken, so scrolling offsets start from the
        // arranged position.
        table.Reposition();

        Refresh();


        firstId = 0;
        leftArrow.SetActive(false);

        target = table.transform.localPosition;

    }

    public void Refresh()
    {
        int currentAmount = GameDataInfo.Instance.SliverChestContainerCount;
        for (int i = 0; i < cells.Length; i++)
        {
            // Example with container count 3 and an upgrade amount of 2: slot 0 is Normal, slots 1
            // and 2 are Empty, slot 3 is Buy, and slots 4 to 7 are Unlocked.
            if (i == currentAmount)
            {
                cells[i].ChangeState(ChestCell.State.Buy);
            }
            else if (i > currentAmount)
            {
                cells[i].ChangeState(ChestCell.State.Unlocked);
            }else
            {
                // Of the slots below the container count, those below the upgrade amount minus one
                // show as filled (Normal) and the rest show as Empty.
                if(i < GameDataInfo.Instance.GetUpgradeAmount(PropType.sliverChest) - 1)
                {
                    cells[i].ChangeState(ChestCell.State.Normal);
                }else
                {
                    cells[i].ChangeState(ChestCell.State.Empty);
                }

            }
        }
    }
    public void OnLeftClick()
    {

        float w;
        Vector3 vw = cells[firstId].collider.size;
        // Step width is the first visible cell's collider width times the table's scale, so one
        // click moves exactly one slot.
        w = vw.x * table.transform.localScale.x;
        // Adding to target, rather than reading the current position, lets quick repeated clicks
        // add up while the spring is still moving.
        target += Vector3.right * w;
        SpringPosition.Begin(table.gameObject, target, strength);
        firstId--;
        if (firstId == 0)
        {
            leftArrow.SetActive(false);
        }
        else
        {
            leftArrow.SetActive(true);
        }

        // The right arrow hides at the last scroll position, max minus the number of whole slots
        // that fit. For example, a view 600 wide with slots 200 wide shows 3 slots, so the last
        // firstId is 5.
        if (firstId == max - (int)(scrollView.GetViewSize().x / w))
        {
            rightArrow.SetActive(false);
        }
        else
        {
            rightArrow.SetActive(true);
        }

    }
    public void OnRightClick()
    {
        float w;
        // Does no bounds check of its own; it relies on the arrows being hidden at both ends to
        // keep firstId in range.
        Vector3 vw = cells[firstId].collider.size;
        w = vw.x * table.transform.localScale.x;
        target += Vector3.left * w;
        SpringPosition.Begin(table.gameObject, target, strength);
        firstId++;

        if (firstId == max - (int)(scrollView.GetViewSize().x / w))
        {
            rightArrow.SetActive(false);
        }
        else
        {
            rightArrow.SetActive(true);
        }

        if (firstId == 0)
        {
            leftArrow.SetActive(false);
        }
        else
        {
            leftArrow.SetActive(true);
        }
        
    }

}
