using UnityEngine;

// 좀비 아래의 남은 공격 횟수 표시. 첫 공격부터 보이고, 주인의 남은 횟수를 보여 준다.
public class UIAttackCount : MonoBehaviour
{
    [SerializeField] private TextMesh countText;

    Zombie owner;

    public void SetAttackCount(int count, Zombie owner)
    {
        this.owner = owner;
        countText.text = count.ToString();
    }

    public void Attacked()
    {
        gameObject.SetActive(true);
        countText.text = Mathf.Max(0, owner.RemainAttCount).ToString();
    }
}
