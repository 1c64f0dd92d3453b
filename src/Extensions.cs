/*
 * Adds extension helpers for Unity objects, floats, vectors and lists: component lookup-or-add and
 * removal, child creation, null-tolerant activation, random positions around a point, and list
 * shuffling and reordering. The activation overloads for Transform and UIBehaviour both route
 * through SetActivePro, so they share its null log and its skip when the state already matches.
 * AddChildComponent takes its name separator from Util.splitStrs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Extensions
{
    /// <summary>
    /// 返回两个float中较大的数，可以直接框住
    /// </summary>
    /// <param name="_float"></param>
    /// <param name="otherValue"></param>
    /// <returns></returns>
    public static float Max(this float _float, float otherValue)
    {
        return Mathf.Max(_float, otherValue);
    }
    
    /// <summary>
    /// 返回两个float中较小的数
    /// </summary>
    /// <param name="_float"></param>
    /// <param name="otherValue"></param>
    /// <returns></returns>
    public static float Min(this float _float, float otherValue)
    {
        return Mathf.Min(_float, otherValue);
    }
    
    /// <summary>
    /// 尝试为GameObject添加Component，若已有，则返回该Component
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="go"></param>
    public static T TryAddComponent<T>(this GameObject go) where T : Component
    {
        // TryGetComponent leaves addcom null when nothing is found, so AddComponent runs only in
        // that case and an existing component is not duplicated.
        T addcom;
        go.TryGetComponent<T>(out addcom);
        if (addcom == null)
        {
            addcom = go.AddComponent<T>();
        }
        return addcom;
    }

    /// <summary>
    /// 在自己身上新建一个子节点，并将脚本挂到新建的节点上
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="go"></param>
    /// <returns></returns>
    public static T AddChildComponent<T>(this GameObject go) where T : Component
    {
        GameObject child = new GameObject();
        // splitStrs[5] is '.', so the child is named after the last segment of the full type name;
        // for example, UnityEngine.BoxCollider gives BoxCollider.
        string[] typeStrs = typeof(T).ToString().Split(Util.splitStrs[5]);
        child.name = typeStrs[typeStrs.Length - 1];
        // Passing false keeps the new child's local position, rotation and scale as they are,
        // rather than preserving a world pose.
        child.transform.SetParent(go.transform, false);
        return child.AddComponent<T>();
    }

    /// <summary>
    /// 尝试移除GameObject添加Component
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="go"></param>
    public static void RemoveComponent<T>(this GameObject go) where T : Component
    {
        T addcom;
        go.TryGetComponent<T>(out addcom);
        if (addcom == null)
        {
            return;
        }
        // Destroy takes effect at the end of the frame, so the component can still be found until
        // then.
        GameObject.Destroy(addcom);
    }

    /// <summary>
    /// 秒换算成毫秒
    /// </summary>
    /// <param name="sec"></param>
    /// <returns></returns>
    public static int ToMillisecond(this float sec)
    {
        // The cast truncates toward zero, so 1.2345 seconds becomes 1234 and -0.0005 becomes 0.
        return (int)(sec * 1000);
    }

    /// <summary>
    /// 返回一个在xy平面中targetPos附近的随机位置
    /// </summary>
    /// <param name="_Vector3"></param>
    /// <param name="radius"></param>
    /// <returns></returns>
    public static Vector3 RandomPostionXY(this Vector3 _Vector3, float radius)
    {
        return new Vector3(UnityEngine.Random.Range(_Vector3.x - radius, _Vector3.x + radius), UnityEngine.Random.Range(_Vector3.y - radius, _Vector3.y + radius), _Vector3.z);
    }
    
    public static Vector3 RandomPostionXZ(this Vector3 _Vector3, float radius, float offsetX, float offsetZ)
    {
        // The random point lies in a square of side 2 * radius around the input and keeps its y,
        // and is then shifted by the offsets. With radius 1 around (0,0,0) and offsets (5,2), it
        // lands in x 4..6, z 1..3.
        return new Vector3(UnityEngine.Random.Range(_Vector3.x - radius, _Vector3.x + radius), _Vector3.y, UnityEngine.Random.Range(_Vector3.z - radius, _Vector3.z + radius)) + new Vector3(offsetX, 0, offsetZ);
    }

    /// <summary>
    /// 对List内的数据随机排序
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="_list"></param>
    /// <returns></returns>
    public static List<T> InsideOutAlgorithm<T>(this List<T> _list)
    {
        // Works on a copy, so the caller's list keeps its order. Walking from the end down, each
        // pass swaps position i with a random index from 0 to i.
        var list = new List<T>(_list);
        for (int i = list.Count - 1; i >= 0; i--)
        {
            int rnd = UnityEngine.Random.Range(0, i + 1);
            var value = list[rnd];
            list[rnd] = list[i];
            list[i] = value;
        }
        return list;
    }

    //将_list中的ist放到最后面
    public static List<T> MoveLast<T>(this List<T> _list, T ist)
    {
        var needMove = _list.Find(lis => lis.Equals(ist));
        _list.Remove(ist);
        _list.Add(needMove);
        return _list;
    }

    public static void SetActivePro(this GameObject go, bool flag)
    {
        if (go != null)
        {
            if (go.activeSelf != flag)
            {
                go.SetActive(flag);
            }
        }
        else
        {
            Debug.Log("tran is null");
        }
    }

    public static void SetActive(this Transform tran, bool flag)
    {
        if (tran != null)
        {
            tran.gameObject.SetActivePro(flag);
        }
        else
        {
            Debug.Log("tran is null");
        }
    }

    public static void SetActive(this UIBehaviour tran, bool flag)
    {
        if (tran != null)
        {
            tran.gameObject.SetActivePro(flag);
        }
        else
        {
            Debug.Log("tran is null");
        }
    }

    public static T GetOrAddComponent<T>(this Transform tran)
    {
        // T has no Component constraint, so the non-generic AddComponent(typeof(T)) is used and
        // the component is fetched again as T. A null transform returns default(T).
        T com = default(T);
        if(tran != null)
        {
            com = tran.GetComponent<T>();
            if(com == null)
            {
                tran.gameObject.AddComponent(typeof(T));
                com = tran.GetComponent<T>();
            }
        }
        else
        {
            Debug.Log("tran is null");
        }
        return com;
    }
}
