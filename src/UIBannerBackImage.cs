using UnityEngine;

// 배너 광고 뒤 배경.
public class UIBannerBackImage : MonoBehaviour
{
}
