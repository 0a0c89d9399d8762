using UnityEngine;

// 좀비 도감의 한 줄: 좀비 다섯 칸과 줄(세트) 보상 칸
public class UILibraryZombieLine : MonoBehaviour
{
    public UILibraryZombieItem[] ZomItem;
    public UILibraryZombieItem SetBttn;
}
