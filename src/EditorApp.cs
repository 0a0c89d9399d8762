using UnityEngine;

// 에디터에서 다른 씬으로 시작할 때 App 씬을 추가로 올린다
public class EditorApp : MonoBehaviour
{
    void Start()
    {
        App.EditorMain(this);
    }
}
