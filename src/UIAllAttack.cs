using UnityEngine;

// 전투 UI 자리 (Scene_Battle.AllAttackUI). 코드에서 쓰는 멤버는 없다.
public class UIAllAttack : MonoBehaviour
{
}
