/*
 * A modal menu: Start runs as a coroutine that slows time to a tenth and waits while OnGUI shows
 * three buttons. It then carries out the choice through RespawnController, restores time scale and
 * destroys the menu object. A static reference lets only one menu live at a time, and any other
 * instance goes straight to destruction. itsPhase links the coroutine and OnGUI: 1 waits for a
 * click, 2 reverts, 3 teleports, 4 exits, 8 does nothing and 9 is finishing.
 */
using UnityEngine;
using System;
using System.Collections;
//------------------------------
// GameMenuManager.cs
// ゲームメニューマネージャー「GameMenuManager」クラス
//------------------------------
[Serializable]
public class GameMenuManager : MonoBehaviour
{
    public GUIStyle itsMenuButtonStyle;
    public Texture2D itsMenuBackPicture;

    private static GameObject itsInstance = null;
    private int itsPhase;
    private Matrix4x4 itsGuiMatrix;

    public GameMenuManager() {}
    
    /// <summary>
    /// 初期化メソッド
    /// </summary>
    /// <returns>コルーチン処理の指示値。WaitForSeconds等による指示。</returns>
    public virtual IEnumerator Start()
    {
        int sIndex;
        // メニュー表示が多重に行われないように、自身の初期化中に他のメニュー表示要求があった場合は、自身を削除する
        if(itsInstance)
        {
            // Phase 9 keeps this duplicate's OnGUI from showing buttons until Destroy takes
            // effect.
            itsPhase = 9;
        }
        else
        {
            itsInstance = this.gameObject;
            itsPhase = 0;
            // The game keeps running at a tenth of normal speed rather than stopping.
            Time.timeScale = 0.1F;
            itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
            // メニュー操作順に応じた操作が発生するまで待機
            itsPhase = 1;
            // Yields once per frame until a button in OnGUI moves the phase off 1.
            while(itsPhase == 1)
            {                                   yield return null;
            }
 // WaitForSeconds uses scaled time, so at time scale 0.1 this waits about 0.1 seconds of real
 // time.
 yield return new WaitForSeconds(0.01F);
            // 操作順に応じた処理。スピード調整をして実行する。
            switch(itsPhase)
            {
                case 2:     // 復元


                    RespawnController.RevertPlayer();
                    
                    break;
                case 3:     // テレポート


                    // A positive index teleports there; otherwise it falls back to a revert.
                    sIndex = RespawnController.GetNextOccurrence();
                    if(sIndex > 0)
                    {
                        RespawnController.TeleportPlayer(sIndex);
                    }
                    else
                    {
                        RespawnController.RevertPlayer();
                    }
                    
                    break;
                case 4:     // 終了
                    
                    RespawnController.ExitPlayer();
                    
                    break;
            }
            Time.timeScale = 1;
            // 実際の動作を聞いてから消えないとゲームループ中に予約を発行することになる
            itsPhase = 9;
            yield return new WaitForSeconds(0.1F);
            // Cleared only after the wait, so a new menu can open only once this one is winding
            // down.
            itsInstance = null;
        }
        // メニュー操作の終了
        Destroy(this.gameObject);
    }

    public virtual void OnGUI()
    {
        useGUILayout = false;
        GUI.matrix = itsGuiMatrix;
        GUI.DrawTexture(new Rect(0, 0, 960, 600), itsMenuBackPicture);
        // Buttons appear only in phase 1, so each menu accepts one choice.
        if(itsPhase == 1)
        {
            if(GUI.Button(new Rect(352, 100, 256, 64), "プレイヤー選択へ戻る", itsMenuButtonStyle))
            {
                itsPhase = 4;
            }
            if(GUI.Button(new Rect(352, 180, 256, 64), "直前の記録盤へ戻る", itsMenuButtonStyle))
            {
                // Holding either Shift key while pressing this button chooses teleport instead of
                // revert.
                if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    itsPhase = 3;
                }
                else
                {
                    itsPhase = 2;
                }
            }
            if(GUI.Button(new Rect(352, 260, 256, 64), "何もしない", itsMenuButtonStyle))
            {
                // No case handles phase 8, so only the time scale is restored.
                itsPhase = 8;
            }
        }
    }
    
    /// <summary>
    /// GUIの描写設定を変更する処理
    /// </summary>
    /// <param name="theGuiMatrix">変更する画面対応設定値</param>
    public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
    {
        itsGuiMatrix = theGuiMatrix;
    }
    
    public virtual void Main()
    {
    }
}
