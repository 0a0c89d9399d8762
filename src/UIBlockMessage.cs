using UnityEngine;

// 입력을 막고 안내를 띄우는 덮개 (App.BlockMsg)
public class UIBlockMessage : MonoBehaviour
{
}
