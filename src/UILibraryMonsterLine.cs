/*
 * Groups the item slots of one library line, in display order.
 */
using UnityEngine;

public class UILibraryMonsterLine : MonoBehaviour
{
    public UILibraryMonsterItem[] MonItem;
}
