/*
 * Provides two helpers: a recursive name search over a transform's descendants, and a coroutine
 * that bounces loot briefly and then flies it to a target, taking about one second in all.
 */
using System.Collections;
using UnityEngine;

public static class Util
{
    // 이름으로 자손을 깊이 우선 탐색한다. 없으면 null
    public static Transform FindChild(Transform parent, string name)
    {
        // Searches depth-first and never matches the parent itself, so a match deep under child 0
        // wins over a direct child 1 with the same name.
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name) return child;

            Transform found = FindChild(child, name);
            if (found != null) return found;
        }

        return null;
    }

    // 전리품(동전, 캔디)이 튀어 오른 뒤 카운터 아이콘으로 날아간다
    public static IEnumerator BounceAndFly(Transform item, Vector3 target)
    {
        // Starts with a random sideways and upward speed under a gravity of 12 units/s². Whenever
        // the item falls below a floor 0.3 units under its start while moving down, its vertical
        // speed reverses at half strength.
        var velocity = new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(2f, 4f), 0f);
        var floorY = item.position.y - 0.3f;
        for (float t = 0f; t < 0.6f; t += Time.deltaTime)
        {
            velocity.y -= 12f * Time.deltaTime;
            item.position += velocity * Time.deltaTime;
            if (item.position.y < floorY && velocity.y < 0f) velocity.y *= -0.5f;
            yield return null;
        }
        // The flight starts from wherever the bounce left the item and then moves linearly over
        // 0.4 s.
        var from = item.position;
        for (float t = 0f; t < 0.4f; t += Time.deltaTime)
        {
            item.position = Vector3.Lerp(from, target, t / 0.4f);
            yield return null;
        }
    }
}
