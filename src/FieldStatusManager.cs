/*
 * Keeps a saved integer table per object through UserPrefsManager, under a key built from
 * itsEntryKey. Slot 0 holds itsAccessKey as a stamp, and the other slots hold values seeded from
 * itsInitialTable. RevertStatus must run after Awake and before GetData or SetData, since
 * itsStatusTable stays null until then. It loads, checks and pads the saved table, then sends
 * RevertFieldStatus to the components on the same object. SetData marks the table dirty, and
 * RecordStatus sends RecordFieldStatus, then writes the table only when it is dirty.
 */
using UnityEngine;
using System;
//------------------------------
// FieldStatusManager.cs
// フィールドステータスマネージャー「FieldStatusManager」クラス
//------------------------------
[Serializable]
public class FieldStatusManager : MonoBehaviour
{
    public int itsEntryKey;
    public int itsAccessKey;
    public int[] itsInitialTable;

    private string itsKeyString;
    private int[] itsStatusTable;
    private int itsInitialLength;
    private bool itsDirtyFlag;

    public FieldStatusManager() {}
    
    /// <summary>
    /// ゲーム開始時の処理
    /// </summary>
    public virtual void Awake()
    {
        // For example, entry key 42 gives "B000042".
        itsKeyString = "B" + itsEntryKey.ToString("D6");
        itsStatusTable = null;
        // One slot more than the seed values, to hold the access key: three seed values give a
        // length of 4.
        itsInitialLength = itsInitialTable.Length + 1;
        itsDirtyFlag = false;
    }
    
    /// <summary>
    /// ゲーム開始後にステータス情報を復元する処理
    /// </summary>
    public virtual void RevertStatus(bool theInitializeFlag)
    {
        int sOldLength = 0;

        // ステータスの初期化は必須となるのでデバッグ用
        if(Application.isEditor)
        {
            print((theInitializeFlag ? "initialize status " : "revert Status ") + name + " (B" + itsEntryKey.ToString("D6") + ")");
        }
        // 再生後にて、条件リセットのときは初期条件で読み込む
        if(theInitializeFlag)
        {
            itsStatusTable = MakeInitialTable(0);
        }
        else
        {
            itsStatusTable = UserPrefsManager.GetIntTable(itsKeyString);
            if(itsStatusTable != null)
            {
                sOldLength = itsStatusTable.Length;
                // A saved table with a different access key is discarded in full and rebuilt from
                // the seed values.
                if(itsStatusTable[0] != itsAccessKey)
                {
                    // 状態依存データは独立してチェックが必要
                    if(Application.isEditor) print("Ivariod AccessKey " + itsStatusTable[0] + "/" + itsAccessKey + " at " + itsEntryKey);
                    itsStatusTable = MakeInitialTable(0);
                }
                else
                {
                    // Same key but a different length: the saved values are kept up to the shorter
                    // length, and the rest are seeded.
                    if(sOldLength != itsInitialLength)
                    {
                        itsStatusTable = MakeInitialTable(sOldLength);
                    }
                }
            }
            else
            {
                itsStatusTable = MakeInitialTable(0);
            }
        }
        itsDirtyFlag = false;
        // 他のオブジェクトにコールして、他のコンポーネントの情報アクセスに備える
        SendMessage("RevertFieldStatus");
    }
    
    /// <summary>
    /// With seed values {5,6,7} and a saved length of 3, slots 1 and 2 are copied from the loaded
    /// table and slot 3 takes 7; with theOldLength 0, every slot is seeded. This reads
    /// itsStatusTable, so with a non-zero length it must still hold the loaded table.
    /// </summary>
    private int[] MakeInitialTable(int theOldLength)
    {
        int[] sTable = null;
        // データテーブルが無い場合はステータスデータの初期化が必要
        sTable = new int[itsInitialLength];
        sTable[0] = itsAccessKey;
        if(itsInitialLength > 1)
        {
            // 記録されたデータの長さが変化したときは追加分の補完が必要
            for(int i = 1; i < itsInitialLength; i++)
            {
                sTable[i] = (i >= theOldLength) ? itsInitialTable[i - 1] : itsStatusTable[i];
            }
        }
        return sTable;
    }

    /// <summary>
    /// フィールドステータスの記録を指示して記録する処理
    /// </summary>
    public virtual void RecordStatus()
    {
        if(Application.isEditor) print("Record Status " + name);
        // 他のオブジェクトにコールして、他のコンポーネントの情報アクセスに備える
        SendMessage("RecordFieldStatus", SendMessageOptions.DontRequireReceiver);
        // ステータスの記録
        if(itsStatusTable != null && itsDirtyFlag)
        {
            if(Application.isEditor) print("Record!");
            UserPrefsManager.SetIntTable(itsKeyString, itsStatusTable);
        }
    }

    /// <summary>
    /// 個別格納値の参照
    /// </summary>
    /// <param name="theIndex">参照アドレス</param>
    /// <returns>個別格納値</returns>
    public virtual int GetData(int theIndex)
    {
        int sValue = 0;
        // 添字はゼロから、アクセスキー分を取り除くので、基本の初期化テーブルの長さから一つ減らした長さが添字の限界値となる
        if(theIndex >= 0 && theIndex < itsInitialLength - 1)
        {
            sValue = itsStatusTable[theIndex + 1];
        }
        else
        {
            sValue = 0;
        }
        return sValue;
    }

    /// <summary>
    /// 個別格納値の設定
    /// </summary>
    /// <param name="theIndex">設定アドレス</param>
    /// <param name="theValue">設定値</param>
    public virtual void SetData(int theIndex, int theValue)
    {
        if(Application.isEditor) print("SetData " + theValue + " at " + theIndex + " (" + name + ")");
        // 添字はゼロから、アクセスキー分を取り除くので、基本の初期化テーブルの長さから一つ減らした長さが添字の限界値となる
        if(theIndex >= 0 && theIndex < itsInitialLength - 1)
        {
            itsStatusTable[theIndex + 1] = theValue;
            itsDirtyFlag = true;
        }
    }
    
    /// <summary>
    /// 記録必要の確認
    /// </summary>
    /// <returns>記録の必要有無（trueのとき記録の必要あり）</returns>
    public virtual bool RefDirty()
    {
        return itsDirtyFlag;
    }

    public virtual void Main()
    {
    }
}
