/*
 * CreateStageObj must run before anything else, since Update skips until a map exists and
 * ReplaceStageObj reads the current one. DoSomethingSpecialToMap stops and restores MoveSpeed.
 */
using UnityEngine;

// 스테이지 배경. MoveSpeed 로 아래로 흘러가며 loopHeight 마다 제자리로 돌아온다.
public class StageMover : MonoBehaviour
{
    [SerializeField] private float loopHeight = 10f;

    GameObject stageObj;
    float keepSpeed;

    public int CurrentMapID { get; set; }
    public float MoveSpeed { get; set; }

    public void CreateStageObj(GameObject mapObj)
    {
        stageObj = Instantiate(mapObj, transform);
        stageObj.transform.localPosition = Vector3.zero;
    }

    public void ReplaceStageObj(GameObject mapObj)
    {
        var pos = stageObj.transform.localPosition;
        Destroy(stageObj);
        CreateStageObj(mapObj);
        // The old offset is kept so that swapping maps does not make the scroll jump.
        stageObj.transform.localPosition = pos;
    }

    // 보스 스테이지 연출: 0 보스 등장(배경 정지), 1 경고 축소(다시 흐름), 2 보스 처치(정지).
    public void DoSomethingSpecialToMap(int step)
    {
        if (step == 1)
        {
            MoveSpeed = keepSpeed;
        }
        else
        {
            // Only a nonzero speed is saved, so two stops in a row still restore the speed from
            // before the first.
            if (MoveSpeed > 0f) keepSpeed = MoveSpeed;
            MoveSpeed = 0f;
        }
    }

    void Update()
    {
        if (stageObj == null) return;
        var pos = stageObj.transform.localPosition;
        pos.y -= MoveSpeed * Time.deltaTime;
        // One loopHeight is added per frame; for example, 10 with y reaching -10.3 gives -0.3.
        if (pos.y <= -loopHeight) pos.y += loopHeight;
        stageObj.transform.localPosition = pos;
    }
}
