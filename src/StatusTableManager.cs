/*
 * Keeps an int table stored through UserPrefsManager under itsKeyString, seeding it from
 * itsInitialData. RevertData reloads the last saved values, and SaveData writes the current ones.
 */
using UnityEngine;

[System.Serializable]
public class StatusTableManager : MonoBehaviour {
	public string itsKeyString;		// PlayerPrefs の保存対象
	public int[]  itsInitialData;	// データが保存されて無いかった時の、初期値
	
	int[] itsStatusTable;
	
	public void Awake () {		// シーン導入の時
		int[] itsStatusTable_old = null;// Add()用
		int   i;
		
		// Logs the object name and key at every scene load.
		print ("StatusTableManager " + name + " " + itsKeyString);
		
		itsStatusTable = UserPrefsManager.GetIntTable(itsKeyString);	// 他との整合性のため、
																// 直接のPlayerPrefsアクセスは禁じる

		if (null != itsStatusTable){	// そのキーへの保存及びロードを経験している場合
			// A stored table that is shorter grows to the new size. A longer or equal one is kept
			// as stored.
			if ( itsStatusTable.Length < itsInitialData.Length ){	// データサイズが変化している場合
																	// 後で保存のため、複写って取得
				itsStatusTable_old = itsStatusTable;
				itsStatusTable = new int[itsInitialData.Length];	// 新データサイズで
				for (i = 0; i < itsStatusTable_old.Length; i++)	// 再取得
					itsStatusTable[i] = itsStatusTable_old[i];
				// Only the new tail takes defaults. With 3 stored values and 5 initial ones,
				// entries 0 to 2 keep the saved values and entries 3 to 4 take itsInitialData[3]
				// and [4].
				for (i = itsStatusTable_old.Length; i < itsInitialData.Length; i++)	// 固定値を初期化
					itsStatusTable[i] = itsInitialData[i];
				// Resaving right away means later loads already have the full length.
				UserPrefsManager.SetIntTable(itsKeyString, itsStatusTable);		// 新データサイズを再保存
			}
		} else {	// init
			// 初期値をセットして、保存
			itsStatusTable = new int[itsInitialData.Length];
			for (i = 0; i < itsInitialData.Length; i++)
				itsStatusTable[i] = itsInitialData[i];
			UserPrefsManager.SetIntTable(itsKeyString, itsStatusTable);
		}
	}
	
	public void RevertData () {	// Data > Status Table
		// 最後に保存した値に復帰
		itsStatusTable = UserPrefsManager.GetIntTable(itsKeyString);
	}

	public void SaveData () {	// Status Table > Data
		// 現在の値で保存
		UserPrefsManager.SetIntTable(itsKeyString, itsStatusTable);
	}
}
