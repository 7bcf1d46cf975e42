using UnityEngine;
using System;
//------------------------------
// ScreenManager.cs
// スクリーンマネージャー「ScreenManager」クラス
//------------------------------
[Serializable]
public class ScreenManager : MonoBehaviour
{
    private int itsScreenWidth;
    private int itsScreenHeight;

    public ScreenManager() {}

    /// <summary>
    /// ゲーム開始時の処理
    /// </summary>
    public virtual void Awake()
    {
        itsScreenWidth = Screen.width;
        itsScreenHeight = Screen.height;
    }

    /// <summary>
    /// 画面サイズ変更の監視
    /// </summary>
    public virtual void Update()
    {
        // A new screen size reaches every ScreenManagerGui and ScreenManagerCamera in the scene.
        if(itsScreenWidth != Screen.width || itsScreenHeight != Screen.height)
        {
            itsScreenWidth = Screen.width;
            itsScreenHeight = Screen.height;
            foreach(ScreenManagerGui sGui in FindObjectsOfType(typeof(ScreenManagerGui)))
            {
                sGui.ChangeMatrix(GetGuiMatrix(Vector2.zero, 1, 0));
            }
            foreach(ScreenManagerCamera sCamera in FindObjectsOfType(typeof(ScreenManagerCamera)))
            {
                sCamera.ChangeAspect(GetAspectScale());
            }
        }
    }

    /// <summary>
    /// 画面アスペクト比の取得（960 x 600 に対する比率）
    /// </summary>
    public static float GetAspectScale()
    {
        return ((float)Screen.width / Screen.height) / (960F / 600F);
    }

    /// <summary>
    /// GUIの描写設定の取得
    /// </summary>
    /// <param name="thePivot">回転拡縮の中心（960 x 600 に対する比率）</param>
    /// <param name="theScale">拡縮率</param>
    /// <param name="theAngle">回転角（度）</param>
    /// <returns>960 x 600 の画面を中央に合わせた画面対応設定値</returns>
    public static Matrix4x4 GetGuiMatrix(Vector2 thePivot, float theScale, float theAngle)
    {
        // The 960 x 600 layout is scaled uniformly to fit the screen and centred in it; a GUI point
        // p lands at the pivot's layout point plus p turned by theAngle and scaled by theScale.
        float sFit = Mathf.Min(Screen.width / 960F, Screen.height / 600F);
        Vector3 sOrigin = new Vector3((Screen.width - 960 * sFit) / 2 + thePivot.x * 960 * sFit, (Screen.height - 600 * sFit) / 2 + thePivot.y * 600 * sFit, 0);
        return Matrix4x4.TRS(sOrigin, Quaternion.Euler(0, 0, theAngle), Vector3.one * (sFit * theScale));
    }

    public virtual void Main()
    {
    }
}
