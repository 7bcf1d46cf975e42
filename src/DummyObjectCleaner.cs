/*
 * Destroys its own game object after a random delay of 0.2 to 0.5 seconds from Start, so each copy
 * vanishes at a slightly different moment.
 */
using UnityEngine;
using System;
//------------------------------
// DummyObjectCleaner.cs
// ダミーオブジェクト撤去指示「DummyObjectCleaner」クラス
//------------------------------
[Serializable]
public class DummyObjectCleaner : MonoBehaviour
{
    public DummyObjectCleaner() {}
    
    /// <summary>
    /// 一定時間後の撤去
    /// </summary>
    public virtual void Start()
    {
        Destroy(gameObject, UnityEngine.Random.Range(0.2F, 0.5F));
    }

    public virtual void Main()
    {
    }
}
