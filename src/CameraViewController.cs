/*
 * Each frame, works out whether the camera is in the surface area or the underground area, and how
 * far it has sunk through the water plane. It then blends fog colour and density and switches the
 * water renderers and mask to match. Results go out through static fields that other code can
 * read: view point, direction, ground altitude and water depth. The static CameraMoved works
 * through the one instance registered in Awake. LateUpdate moves the water mask plane after the
 * camera has moved, and OnGUI draws a compass and altitude marker while view mode is on. Awake
 * must run before Start and any update.
 */
using UnityEngine;
using System;
//------------------------------
// CameraViewController.cs
// カメラ視点制御「CameraViewController」クラス
//------------------------------
[Serializable]
public class CameraViewController : MonoBehaviour
{
    public Transform itsWaterPlane;
    public Texture2D itsCompassBasePicture;
    public Texture2D itsCompassNorthPicture;
    public Texture2D itsCompassAltitudePicture;
    public Texture2D itsCompassAltitudeOutPicture;
    /// <summary>
    /// Set in Awake to the root of the hierarchy that holds this camera.
    /// </summary>
    public static Transform itsRootTransform;
    public static Vector3 itsViewPoint;
    public static Vector3 itsViewDirection;
    public static float itsGroundAltitude;
    public static float itsWaterDepth;

    /// <summary>
    /// Registered in Awake, so CameraMoved can only be called once Awake has run.
    /// </summary>
    private static CameraViewController itsController;
    private Transform itsTransform;
    private Camera itsCamera;
    private Transform itsWaterMaskPlane;
    private Renderer itsWaterMaskRenderer;
    private Renderer itsViewMaskRenderer;
    private Renderer itsWaterRendererN;
    private Renderer itsWaterRendererR;
    private float itsAltitude;
    private float itsAltitudeOffset;
    /// <summary>
    /// Ranges from 0 to 1: 0 means the camera is 0.15 or more above the water plane, and 1 means it
    /// is 0.15 or more below it.
    /// </summary>
    private float itsWaterStatus;
    /// <summary>
    /// 0 is the settled surface state, 1 and 2 are the lower and upper halves of the crossing band,
    /// and 3 is settled underwater.
    /// </summary>
    private int itsWaterMode;
    /// <summary>
    /// 0 is settled above ground, 1 is fading back to the surface, 2 is fading into the
    /// underground, and 3 is settled underground.
    /// </summary>
    private int itsUndergroundMode;
    /// <summary>
    /// Blend factor from 0 to 1, moved by Time.deltaTime, so a full fade takes about one second of
    /// game time.
    /// </summary>
    private float itsUndergroundLevel;
    private bool itsFogClearMode;
    /// <summary>
    /// Set to 1 by ViewEnable and to 0 by ViewDisable; OnGUI draws the compass only while it is
    /// above zero.
    /// </summary>
    private int itsViewMode;
    private Color itsFogColorN;
    private Color itsFogColorUG;
    private Color itsFogColorUW;
    private float itsFogDensityN;
    /// <summary>
    /// Thin density that FogClear applies in place of the current one.
    /// </summary>
    private float itsFogDensityC;
    private float itsFogDensityUG;
    private float itsFogDensityUW;
    private Matrix4x4 itsGuiMatrix;
    /// <summary>
    /// Quarter-scale GUI matrix, so that coordinates multiplied by 4 give sub-pixel placement of
    /// the altitude marker.
    /// </summary>
    private Matrix4x4 itsGuiMatrix4;

    public CameraViewController() {}

    /// <summary>
    /// ゲーム開始時の処理
    /// </summary>
    public virtual void Awake()
    {
        itsController = this;
        itsTransform = transform;
        itsRootTransform = itsTransform.root;
        itsCamera = camera;
        // Subtracted from world height to give itsGroundAltitude: with local y 1.0 the offset is
        // 1.83, so a camera at world y 11.83 reports an altitude of 10.
        itsAltitudeOffset = itsTransform.localPosition.y + 0.83F;
        itsWaterStatus = 0;
        itsWaterMode = 0;           // 水面
        itsUndergroundMode = 0;     // 地上
        itsUndergroundLevel = 0;
        itsFogClearMode = false;
        itsViewMode = 0;
        itsViewPoint = itsTransform.position;
        itsViewDirection = itsTransform.forward;
        itsGroundAltitude = 0;
        itsWaterDepth = 0;
        itsFogColorN = new Color(0.93333F, 0.93333F, 0.93333F);
        itsFogColorUG = Color.black;
        itsFogColorUW = new Color(0.92F, 0.92F, 0.95F);
        itsFogDensityN = 0.012F;
        itsFogDensityC = 0.0012F;
        itsFogDensityUG = 0.025F;
        itsFogDensityUW = 0.015F;
    }
    
    /// <summary>
    /// 初期化メソッド
    /// </summary>
    public virtual void Start()
    {
        // These children are looked up by name; if one is missing, Find returns null and the
        // renderer access that follows fails.
        itsWaterMaskPlane = itsTransform.Find("WaterMaskPlane");
        itsWaterMaskRenderer = itsWaterMaskPlane.renderer;
        itsViewMaskRenderer = itsTransform.Find("ViewMaskPlane").renderer;
        itsViewMaskRenderer.enabled = true;
        itsWaterRendererN = itsWaterPlane.Find("Daylight Simple Water N").renderer;
        itsWaterRendererR = itsWaterPlane.Find("Daylight Simple Water R").renderer;
        itsAltitude = itsTransform.position.y;
        itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
        itsGuiMatrix4 = ScreenManager.GetGuiMatrix(Vector2.zero, 0.25F, 0);
    }
    
    /// <summary>
    /// カメラ位置更新時の処理
    /// </summary>
    public virtual void Update()
    {
        CameraUpdate();
    }

    /// <summary>
    /// Runs from Update each frame and also straight away from CameraMoved.
    /// </summary>
    private void CameraUpdate()
    {
        int sMode;
        itsAltitude = itsTransform.position.y;
        // 地上／地下の判定
        if(itsTransform.position.x < 5000)
        {
            // Coming back from modes 2 or 3 starts the fade to the surface and restores the
            // skybox; modes 0 and 1 are left as they are.
            if(itsUndergroundMode > 1) 
            {
                itsUndergroundMode = 1;
                itsCamera.clearFlags = CameraClearFlags.Skybox;
            }
            // With the water plane at y 0, a camera at y 0.15 gives (0.15-0.15)/0.3 = 0, at y 0 it
            // gives 0.5, and at y -0.15 it gives 1, so the status ramps across a 0.3-unit band
            // centred on the surface.
            itsWaterStatus = Mathf.Clamp01((0.15F - (itsAltitude - itsWaterPlane.position.y)) / 0.3F);
        }
        else
        {
            // Entering from modes 0 or 1 starts the underground fade; water status is forced to 0
            // because water is not checked in this area.
            if(itsUndergroundMode < 2)
            {
                itsUndergroundMode = 2;
                itsCamera.clearFlags = CameraClearFlags.SolidColor;
            }
            itsWaterStatus = 0;
        }
        // 地上／地下の遷移状況
        switch(itsUndergroundMode)
        {
            case 1:     // 地上へ遷移中
                // Halfway through the fade, at level 0.5, fog is halfway to black and density is
                // 0.012 + (0.025 - 0.012) * 0.5 = 0.0185.
                itsUndergroundLevel = itsUndergroundLevel - Time.deltaTime;
                // 地上へ遷移完了か
                if(itsUndergroundLevel <= 0)
                {
                    itsUndergroundMode = 0;
                    itsUndergroundLevel = 0;
                    RenderSettings.fogColor = itsFogColorN;
                    RenderSettings.fogDensity = itsFogDensityN;
                }
                else
                {
                    RenderSettings.fogColor = Color.Lerp(itsFogColorN, itsFogColorUG, itsUndergroundLevel);
                    RenderSettings.fogDensity = itsFogDensityN + (itsFogDensityUG - itsFogDensityN) * itsUndergroundLevel;
                }
                break;
            case 2:     // 地下へ遷移中
                itsUndergroundLevel = itsUndergroundLevel + Time.deltaTime;
                // 地下エリアへ遷移完了か
                if(itsUndergroundLevel >= 1)
                {
                    // Mode 3 has no case in this switch, so the underground fog set here stays
                    // untouched on later frames.
                    itsUndergroundMode = 3;
                    itsUndergroundLevel = 1;
                    RenderSettings.fogColor = itsFogColorUG;
                    RenderSettings.fogDensity = itsFogDensityUG;
                }
                else
                {
                    RenderSettings.fogColor = Color.Lerp(itsFogColorN, itsFogColorUG, itsUndergroundLevel);
                    RenderSettings.fogDensity = itsFogDensityN + (itsFogDensityUG - itsFogDensityN) * itsUndergroundLevel;
                }
                break;
        }
        // 水面／水中の判定
        if(itsWaterStatus <= 0)
        {
            sMode = 0;
        }
        else if(itsWaterStatus >= 1)
        {
            sMode = 3;
        }
        else
        {
            sMode = (itsWaterStatus >= 0.5F ) ? 2 : 1;
        }
        // 水面／水中の遷移状況
        switch(sMode)
        {
            case 0:     // 水面判断
                // Acts only when leaving another water mode, so steady surface frames leave the
                // fog, including any underground fade, alone.
                if(itsWaterMode > 0)
                {
                    itsWaterMaskRenderer.enabled = false;
                    itsWaterRendererN.enabled = true;
                    itsWaterRendererR.enabled = false;
                    RenderSettings.fogColor = itsFogColorN;
                    RenderSettings.fogDensity = itsFogDensityN;
                    itsWaterMode = sMode;
                }
                break;
            case 3:     // 水中判断
                if(itsWaterMode < 3)
                {
                    itsWaterMaskRenderer.enabled = true;
                    itsWaterRendererN.enabled = false;
                    itsWaterRendererR.enabled = true;
                    RenderSettings.fogColor = itsFogColorUW;
                    RenderSettings.fogDensity = itsFogDensityUW;
                    itsWaterMode = sMode;
                }
                break;
            default:
                // 水面／水中の遷移切り替わり
                if(sMode != itsWaterMode)
                {
                    if(sMode < 2)
                    {
                        itsWaterMaskRenderer.enabled = true;
                        itsWaterRendererN.enabled = true;
                        itsWaterRendererR.enabled = false;
                        switch(itsWaterMode)
                        {
                            case 0: break;
                            default:
                                RenderSettings.fogColor = itsFogColorN;
                                RenderSettings.fogDensity = itsFogDensityN;
                                break;
                        }
                    }
                    else
                    {
                        itsWaterMaskRenderer.enabled = true;
                        itsWaterRendererN.enabled = false;
                        itsWaterRendererR.enabled = true;
                        if(itsWaterMode < 2)
                        {
                            RenderSettings.fogColor = itsFogColorUW;
                            RenderSettings.fogDensity = itsFogDensityUW;
                        }
                    }
                    itsWaterMode = sMode;
                }
                // 水面／水中の遷移中変化
                RenderSettings.fogColor = Color.Lerp(itsFogColorN, itsFogColorUW, itsWaterStatus);
                RenderSettings.fogDensity = itsFogDensityN + (itsFogDensityUW - itsFogDensityN) * itsWaterStatus;
                break;
        }
        // 共通項目更新
        itsViewPoint = itsTransform.position;
        itsViewDirection = itsTransform.forward;
        itsGroundAltitude = itsAltitude - itsAltitudeOffset;
        // This is the 0-to-1 crossing status, not a distance.
        itsWaterDepth = itsWaterStatus;
    }
    
    /// <summary>
    /// カメラ座標更新後の処理
    /// </summary>
    public virtual void LateUpdate()
    {
        // Runs after movement, so the mask matches this frame's camera position. In settled modes
        // the mask goes back to local y 0; while crossing it is pinned to world height 0.5 below
        // the water surface.
        switch(itsWaterMode)
        {
            case 0: case 3:
                float sAltitude = 0;
                Vector3 sMaskPosition = itsWaterMaskPlane.localPosition;
                sMaskPosition.y = sAltitude;
                itsWaterMaskPlane.localPosition = sMaskPosition;
                break;
            case 1: case 2:
                float sOffset = itsWaterPlane.position.y - 0.5F;
                Vector3 sMaskOffset = itsWaterMaskPlane.position;
                sMaskOffset.y = sOffset;
                itsWaterMaskPlane.position = sMaskOffset;
                break;
        }
    }
    
    /// <summary>
    /// コンパス表示制御
    /// </summary>
    public virtual void OnGUI()
    {
        if(itsViewMode > 0)
        {
            useGUILayout = false;
            GUI.matrix = itsGuiMatrix;
            GUI.DrawTexture(new Rect(832, 504, 96, 64), itsCompassBasePicture, ScaleMode.ScaleToFit);
            // The marker range is -10.4 to 40.4; outside it, the out-of-range picture is drawn at
            // the bottom (y 558) or the top (y 508) of the compass.
            if(itsGroundAltitude < -10.4F)
            {
                GUI.DrawTexture(new Rect(834, 558, 12, 6), itsCompassAltitudeOutPicture, ScaleMode.ScaleToFit);
            }
            else if(itsGroundAltitude > 40.4F)
            {
                GUI.DrawTexture(new Rect(834, 508, 12, 6), itsCompassAltitudeOutPicture, ScaleMode.ScaleToFit);
            }
            else
            {
                GUI.matrix = itsGuiMatrix4;
                // Under the quarter-scale matrix, x 3336 maps to 834 and y to 548 minus the
                // altitude, so altitude 0 sits at 548, altitude 40 at 508 and altitude -10 at 558,
                // between the two out-of-range positions.
                GUI.DrawTexture(new Rect(3336, (548 - itsGroundAltitude) * 4, 48, 24), itsCompassAltitudePicture, ScaleMode.ScaleToFit);
            }
            // Turns by the negative camera yaw about the pivot passed to
            // ScreenManager.GetGuiMatrix; the rect is centred on that matrix's origin, so the
            // needle spins about its own middle.
            GUI.matrix = ScreenManager.GetGuiMatrix(new Vector2(0.93333F, 0.89333F), 0.5F, -itsTransform.eulerAngles.y);
            GUI.DrawTexture(new Rect(-16, -48, 32, 96), itsCompassNorthPicture, ScaleMode.ScaleToFit);
        }
    }
    
    /// <summary>
    /// 視点表示開始
    /// </summary>
    public virtual void ViewEnable()
    {
        // Acts only when view mode is off. It hides the view mask and sets the underground state
        // and fog at once without a fade, then resets any water state to the surface, turning the
        // normal water renderer back on if the reflective one was in use.
        if(itsViewMode == 0)
        {
            itsViewMode = 1;
            itsViewMaskRenderer.enabled = false;
            // 地上／地下の判定
            if(itsTransform.position.x < 5000)
            {
                itsUndergroundMode = 0;     // 地上
                itsUndergroundLevel = 0;
                RenderSettings.fogColor = itsFogColorN;
                RenderSettings.fogDensity = itsFogDensityN;
            }
            else
            {
                itsUndergroundMode = 3;     // 地下
                itsUndergroundLevel = 1;
                RenderSettings.fogColor = itsFogColorUG;
                RenderSettings.fogDensity = itsFogDensityUG;
            }
            // 水面／水中の判定
            if(itsWaterMode > 0)
            {
                itsWaterMaskRenderer.enabled = false;
                if(itsWaterMode > 1)
                {
                    itsWaterRendererN.enabled = true;
                    itsWaterRendererR.enabled = false;
                }
                itsWaterMode = 0;
            }
        }
    }
    
    /// <summary>
    /// 視点表示終了
    /// </summary>
    public virtual void ViewDisable()
    {
        if(itsViewMode == 1)
        {
            itsViewMode = 0;
            itsViewMaskRenderer.enabled = true;
        }
    }
    
    /// <summary>
    /// フォグ表示切り替え
    /// </summary>
    /// <param name="theValue">切り替え指示（true＝クリア表示代用、false＝フォグ表示代用）</param>
    public virtual void FogClear(bool theValue)
    {
        // Changes density only, never colour. Restoring prefers the underground density, then the
        // underwater density, else the normal one, so during a fade or crossing the normal density
        // comes back until CameraUpdate overwrites it.
        if(theValue)
        {
            if(!itsFogClearMode)
            {
                itsFogClearMode = true;
                RenderSettings.fogDensity = itsFogDensityC;
            }
        }
        else
        {
            if(itsFogClearMode)
            {
                itsFogClearMode = false;
                RenderSettings.fogDensity = (itsUndergroundMode == 3) ? itsFogDensityUG : ((itsWaterMode == 3) ? itsFogDensityUW : itsFogDensityN);
            }
        }
    }

    /// <summary>
    /// Drops clear-fog mode and recomputes the state at once, so fog matches a new position without
    /// waiting for the next Update.
    /// </summary>
    public static void CameraMoved()
    {
        itsController.FogClear(false);
        itsController.CameraUpdate();
    }
    
    /// <summary>
    /// GUIの描写設定を変更する処理
    /// </summary>
    /// <param name="theGuiMatrix">変更する画面対応設定値</param>
    public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
    {
        // Uses the same message name that ScreenManagerGui.ChangeMatrix sends; only the base
        // matrix comes from the argument.
        itsGuiMatrix = theGuiMatrix;
        itsGuiMatrix4 = ScreenManager.GetGuiMatrix(Vector2.zero, 0.25F, 0);
    }
    
    public virtual void Main()
    {
    }
}
