/*
 * Initialize must run before PopBattleObj, since it sets the prefab and the growth size. Instances
 * live in a stack, so the most recently pushed one is reused first. PushBattleObj only deactivates
 * the object and does not move it back under this parent.
 */
using System.Collections.Generic;
using UnityEngine;

// Pool of T under this object: pops an inactive instance at a position, grows by addCount when empty.
public class PositionObjectPool<T> : MonoBehaviour where T : Component
{
    T prefab;
    int addCount;
    readonly Stack<T> pool = new Stack<T>();

    public void Initialize(T prefab, int initCount, int addCount)
    {
        this.prefab = prefab;
        this.addCount = addCount;
        create(initCount);
    }

    void create(int count)
    {
        for (int i = 0; i < count; ++i)
        {
            var obj = Instantiate(this.prefab, this.transform);
            obj.gameObject.SetActive(false);
            this.pool.Push(obj);
        }
    }

    public virtual T PopBattleObj(Vector2 spawnPos)
    {
        // With addCount 0, an empty pool creates nothing and Stack.Pop throws
        // InvalidOperationException.
        if (this.pool.Count == 0) create(this.addCount);
        var obj = this.pool.Pop();
        // The Vector2 converts with z 0, so every popped object is placed at z 0.
        obj.transform.position = spawnPos;
        obj.gameObject.SetActive(true);
        return obj;
    }

    public virtual void PushBattleObj(T target)
    {
        target.gameObject.SetActive(false);
        this.pool.Push(target);
    }
}
