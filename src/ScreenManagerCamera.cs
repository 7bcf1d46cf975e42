/*
 * Sets the camera viewport to a centred band that fits an aspect scale from ScreenManager, and can
 * fit a sub-rectangle, itsBaseRect, inside that band. Awake takes the rect set on the camera as
 * the base, and Start applies the aspect scale. ChangeRect and ChangeAspect both recompute the
 * viewport and write it back to camera.rect.
 */
using UnityEngine;
using System;
//------------------------------
// ScreenManagerCamera.cs
// スクリーンマネージャーカメラ「ScreenManagerCamera」クラス
//------------------------------
[Serializable]
public class ScreenManagerCamera : MonoBehaviour
{
    private Camera itsCamera;
    private Rect itsCameraRect;
    private Rect itsBaseRect;
    private float itsAspectScale;

    public ScreenManagerCamera() {}
    
    /// <summary>
    /// ゲーム開始時の処理
    /// </summary>
    public virtual void Awake()
    {
        itsCamera = camera;
        itsCameraRect = itsCamera.rect;
        itsBaseRect = itsCameraRect;
    }
    
    /// <summary>
    /// 初期化メソッド
    /// </summary>
    public virtual void Start()
    {
        itsAspectScale = ScreenManager.GetAspectScale();
        ChangeAspect(itsAspectScale);
    }
    
    /// <summary>
    /// 画面表示範囲を変更する処理
    /// </summary>
    /// <param name="theValue">変更後の画面表示範囲の設定値</param>
    public virtual void ChangeRect(Rect theValue)
    {
        itsBaseRect = theValue;
        ChangeAspect(itsAspectScale);
    }
    
    /// <summary>
    /// 画面アスペクト比を変更する処理
    /// </summary>
    /// <param name="theScale">変更後の画面アスペクトの設定値</param>
    public virtual void ChangeAspect(float theScale)
    {
        itsAspectScale = theScale;
        // At scale 1 the base rect is used directly.
        if(itsAspectScale == 1)
        {
            itsCameraRect = itsBaseRect;
        }
        else
        {
            // エリアを設定する
            if(itsAspectScale > 1)
            {
                itsCameraRect.y = 0;
                itsCameraRect.height = 1;
                // Scale 1.25 gives width 0.8 and x 0.1; scale 0.8 below gives height 0.8 and y
                // 0.1.
                itsCameraRect.width = 1 / itsAspectScale;
                itsCameraRect.x = (1 - itsCameraRect.width) / 2;
            }
            else
            {
                itsCameraRect.x = 0;
                itsCameraRect.width = 1;
                itsCameraRect.height = itsAspectScale;
                itsCameraRect.y = (1 - itsCameraRect.height) / 2;
            }
            // 表示範囲を限定するとき
            if(itsBaseRect != new Rect(0, 0, 1, 1))
            {
                itsCameraRect.x = itsCameraRect.x + itsBaseRect.x * itsCameraRect.width;
                itsCameraRect.y = itsCameraRect.y + itsBaseRect.y * itsCameraRect.height;
                itsCameraRect.width = itsCameraRect.width * itsBaseRect.width;
                itsCameraRect.height = itsCameraRect.height * itsBaseRect.height;
            }
        }
        // 設定を反映する
        itsCamera.rect = itsCameraRect;
    }

    public virtual void Main()
    {
    }
}
