/*
 * Each physics step that a collider tagged Player stays inside this trigger, calls AddDamage on
 * its GamePlayerController; colliders with other tags are ignored.
 */
using UnityEngine;
using System;
//------------------------------
// DamageFieldTrigger.cs
// ダメージ床「DamageFieldTrigger」クラス
//------------------------------
[Serializable]
public class DamageFieldTrigger : MonoBehaviour
{
    public DamageFieldTrigger() {}
    
    /// <summary>
    /// トリガー境界面の中にあるコライダーを参照してダメージ処理を行う
    /// </summary>
    /// <param name="theTarget">トリガー境界面内に存在するコライダー</param>
    public virtual void OnTriggerStay(Collider theTarget)
    {
        if(theTarget.tag == "Player")
        {
            theTarget.GetComponent<GamePlayerController>().AddDamage();
        }
    }

    public virtual void Main()
    {
    }
}
