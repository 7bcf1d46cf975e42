/*
 * Passes a new GUI matrix to every component on the same game object as the ChangeGuiMatrix
 * message; components without that method ignore it without error.
 */
using UnityEngine;
using System;
//------------------------------
// ScreenManagerGui.cs
// スクリーンマネージャーGUI「ScreenManagerGui」クラス
//------------------------------
[Serializable]
public class ScreenManagerGui : MonoBehaviour
{
    public ScreenManagerGui() {}
    
    /// <summary>
    /// GUIの描写設定を変更する処理
    /// </summary>
    /// <param name="theGuiMatrix">変更する画面対応設定値</param>
    public virtual void ChangeMatrix(Matrix4x4 theGuiMatrix)
    {
        SendMessage("ChangeGuiMatrix", theGuiMatrix, SendMessageOptions.DontRequireReceiver);
    }

    public virtual void Main()
    {
    }
}
