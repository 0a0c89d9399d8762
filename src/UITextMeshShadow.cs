using UnityEngine;

// 그림자가 있는 TextMesh 글자 (좀비 수 표시). 본문과 그림자에 같은 값을 넣는다.
public class UITextMeshShadow : MonoBehaviour
{
    [SerializeField] private TextMesh main;
    [SerializeField] private TextMesh shadow;

    public string Text
    {
        get { return main.text; }
        set { main.text = value; shadow.text = value; }
    }

    public int FontSize
    {
        get { return main.fontSize; }
        set { main.fontSize = value; shadow.fontSize = value; }
    }
}
