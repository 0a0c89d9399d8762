using UnityEngine;

// 발사대 그림 바꾸기: 일반 전투는 탱크, 쇼다운은 쇼다운 발사대.
public class UIZombieStandChange : MonoBehaviour
{
    [SerializeField] private SpriteRenderer stand;
    [SerializeField] private Sprite tankSprite;
    [SerializeField] private Sprite showdownSprite;

    public void SetSpriteToTank()
    {
        stand.sprite = tankSprite;
    }

    public void SetSpriteToShowdown()
    {
        stand.sprite = showdownSprite;
    }
}
