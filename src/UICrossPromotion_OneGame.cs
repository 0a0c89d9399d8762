using UnityEngine;

// 교차 홍보 단일 광고. 한 번 보여주고 닫으면 스스로 없어진다
public class UICrossPromotion_OneGame : MonoBehaviour
{
    public GameObject ImgParent;

    void Awake()
    {
        ImgParent.SetActive(false);
    }

    public void ShowAD()
    {
        ImgParent.SetActive(true);
        App.Instance.IsShowingCrossPromotion = true;
    }

    public void SelfDestroy()
    {
        App.Instance.IsShowingCrossPromotion = false;
        App.Instance.IsLoadedCrossPromotion_OneGame = false;
        Destroy(gameObject);
    }
}
