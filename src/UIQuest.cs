using UnityEngine;

// 퀘스트 창 (Scene_Lobby.QuestUI). 코드에서 부르는 멤버는 없다
public class UIQuest : MonoBehaviour
{
}
