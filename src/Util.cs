using UnityEngine;

public static class Util
{
    // 이름으로 자손을 깊이 우선 탐색한다. 없으면 null
    public static Transform FindChild(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name) return child;

            Transform found = FindChild(child, name);
            if (found != null) return found;
        }

        return null;
    }
}
