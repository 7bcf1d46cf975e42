/*
 * Builds, caches and samples starting states made of 7 values from 1 to 6. MakeSeqTable lists
 * every ordering of the indices 0 to 6. MakeElementTable runs each ordering through SeqToElements
 * and keeps the distinct results that have three or four entries equal to 1. The table is saved in
 * preferences, so later runs reload it instead of recomputing. GetInitialState picks one entry at
 * random and splits it back into its digits.
 */
using UnityEngine;

[System.Serializable]
public class GateB2SwInitiator : MonoBehaviour {
  private int[] itsSeqTable;
  private int[] itsElementTable;
  private int itsElementTableLength;
  public void Awake() {
    itsElementTable = UserPrefsManager.GetIntTable("A100001");
    // A stored table is reused only if it has exactly 210 slots. Its used length is the count of
    // entries before the first zero, which works because every stored entry is nonzero.
    if (itsElementTable != null && itsElementTable.Length == 210) {
      itsElementTableLength = 0;
      while (itsElementTableLength < itsElementTable.Length && itsElementTable[itsElementTableLength] != 0) ++itsElementTableLength;
      return;
    }
    // MakeSeqTable must run first, because MakeElementTable reads itsSeqTable.
    MakeSeqTable();
    MakeElementTable();
    UserPrefsManager.SetIntTable("A100001", itsElementTable);
  }
  private void MakeSeqTable() {
    int myIndex = 0;
    int[] myIndices = new int[7];
    int[] myWorkTable = new int[6];
    int[] myPrimeValueTable = new int[7];
    myPrimeValueTable[0] = 2;
    myPrimeValueTable[1] = 3;
    myPrimeValueTable[2] = 5;
    myPrimeValueTable[3] = 7;
    myPrimeValueTable[4] = 11;
    myPrimeValueTable[5] = 13;
    myPrimeValueTable[6] = 17;
    itsSeqTable = new int[5040];
    // A product of chosen primes is divisible by a prime only if that index was already used, so
    // each level skips repeats. The innermost body therefore runs once per permutation of 0 to 6,
    // and its 7! = 5040 entries fill the array exactly.
    for (myIndices[0] = 0; myIndices[0] < 7; ++myIndices[0]) {
      myWorkTable[0] = myPrimeValueTable[myIndices[0]];
      for (myIndices[1] = 0; myIndices[1] < 7; ++myIndices[1]) {
        if (0 < myWorkTable[0] % myPrimeValueTable[myIndices[1]]) {
          myWorkTable[1] = myWorkTable[0] * myPrimeValueTable[myIndices[1]];
          for (myIndices[2] = 0; myIndices[2] < 7; ++myIndices[2]) {
            if (0 < myWorkTable[1] % myPrimeValueTable[myIndices[2]]) {
              myWorkTable[2] = myWorkTable[1] * myPrimeValueTable[myIndices[2]];
              for (myIndices[3] = 0; myIndices[3] < 7; ++myIndices[3]) {
                if (0 < myWorkTable[2] % myPrimeValueTable[myIndices[3]]) {
                  myWorkTable[3] = myWorkTable[2] * myPrimeValueTable[myIndices[3]];
                  for (myIndices[4] = 0; myIndices[4] < 7; ++myIndices[4]) {
                    if (0 < myWorkTable[3] % myPrimeValueTable[myIndices[4]]) {
                      myWorkTable[4] = myWorkTable[3] * myPrimeValueTable[myIndices[4]];
                      for (myIndices[5] = 0; myIndices[5] < 7; ++myIndices[5]) {
                        if (0 < myWorkTable[4] % myPrimeValueTable[myIndices[5]]) {
                          myWorkTable[5] = myWorkTable[4] * myPrimeValueTable[myIndices[5]];
                          for (myIndices[6] = 0; myIndices[6] < 7; ++myIndices[6]) {
                            if (0 < myWorkTable[5] % myPrimeValueTable[myIndices[6]]) {
                              // The ordering is packed as decimal digits with the first choice in
                              // the millions place; for example, 0,1,2,3,4,5,6 becomes 123456.
                              itsSeqTable[myIndex] = myIndices[0] * 1000000 + myIndices[1] * 100000 + myIndices[2] * 10000 + myIndices[3] * 1000 + myIndices[4] * 100 + myIndices[5] * 10 + myIndices[6];
                              ++myIndex;
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }
  }
  private void MakeElementTable() {
    int myIndex = 0;
    int[] myIndices;
    int myElement;
    int myNumberOfManholes;
    bool myIsFound;
    itsElementTable = new int[210];
    for (var i = 0; i < itsSeqTable.Length; ++i) {
      myIndices = SeqToElements(itsSeqTable[i]);
      myNumberOfManholes = 0;
      for (var j = 0; j < 7; ++j)
        if (myIndices[j] == 1) ++myNumberOfManholes;
      // Only results with three or four entries equal to 1 are kept.
      if (myNumberOfManholes == 3 || myNumberOfManholes == 4) {
        myElement = myIndices[0] * 1000000 + myIndices[1] * 100000 + myIndices[2] * 10000 + myIndices[3] * 1000 + myIndices[4] * 100 + myIndices[5] * 10 + myIndices[6];
        myIsFound = false;
        // This linear search stores each distinct result only once.
        for (var j = 0; j < myIndex; ++j) {
          if (itsElementTable[j] == myElement) {
            myIsFound = true;
            break;
          }
        }
        if (!myIsFound) {
          itsElementTable[myIndex] = myElement;
          ++myIndex;
        }
      }
    }
    itsElementTableLength = myIndex;
  }
  private int[] SeqToElements(int theSeq) {
    int[] myIndices = new int[7];
    int myWorkSeq;
    int myValue;
    for (var i = 0; i < 7; ++i) myIndices[i] = 0;
    myWorkSeq = theSeq;
    // Digits are read from the least significant end, so the ordering is replayed last choice
    // first. Each step sets the chosen index to 1 and turns some already-set indices one step
    // around the cycle 1 to 6.
    for (var i = 0; i < 7; ++i) {
      myValue = myWorkSeq % 10;
      myWorkSeq /= 10;
      myIndices[myValue] = 1;
      switch (myValue) {
      case 0:
        // (x + 4) % 6 + 1 steps backward, so 1 becomes 6 and 2 becomes 1. x % 6 + 1 steps forward,
        // so 6 becomes 1. Unset zeros are skipped, and since every index is set once, each result
        // holds only values from 1 to 6.
        if (0 < myIndices[1]) myIndices[1] = (myIndices[1] + 4) % 6 + 1;
        if (0 < myIndices[2]) myIndices[2] = (myIndices[2] + 4) % 6 + 1;
        if (0 < myIndices[3]) myIndices[3] = (myIndices[3] + 4) % 6 + 1;
        if (0 < myIndices[6]) myIndices[6] = myIndices[6] % 6 + 1;
        if (0 < myIndices[5]) myIndices[5] = myIndices[5] % 6 + 1;
        if (0 < myIndices[4]) myIndices[4] = myIndices[4] % 6 + 1;
        break;
      case 1:
        if (0 < myIndices[2]) myIndices[2] = (myIndices[2] + 4) % 6 + 1;
        if (0 < myIndices[6]) myIndices[6] = myIndices[6] % 6 + 1;
        if (0 < myIndices[0]) myIndices[0] = myIndices[0] % 6 + 1;
        break;
      case 2:
        if (0 < myIndices[1]) myIndices[1] = myIndices[1] % 6 + 1;
        if (0 < myIndices[0]) myIndices[0] = myIndices[0] % 6 + 1;
        if (0 < myIndices[3]) myIndices[3] = myIndices[3] % 6 + 1;
        break;
      case 3:
        if (0 < myIndices[2]) myIndices[2] = (myIndices[2] + 4) % 6 + 1;
        if (0 < myIndices[0]) myIndices[0] = myIndices[0] % 6 + 1;
        if (0 < myIndices[4]) myIndices[4] = myIndices[4] % 6 + 1;
        break;
      case 4:
        if (0 < myIndices[0]) myIndices[0] = (myIndices[0] + 4) % 6 + 1;
        if (0 < myIndices[3]) myIndices[3] = (myIndices[3] + 4) % 6 + 1;
        if (0 < myIndices[5]) myIndices[5] = myIndices[5] % 6 + 1;
        break;
      case 5:
        if (0 < myIndices[6]) myIndices[6] = (myIndices[6] + 4) % 6 + 1;
        if (0 < myIndices[0]) myIndices[0] = (myIndices[0] + 4) % 6 + 1;
        if (0 < myIndices[4]) myIndices[4] = (myIndices[4] + 4) % 6 + 1;
        break;
      case 6:
        if (0 < myIndices[1]) myIndices[1] = (myIndices[1] + 4) % 6 + 1;
        if (0 < myIndices[0]) myIndices[0] = (myIndices[0] + 4) % 6 + 1;
        if (0 < myIndices[5]) myIndices[5] = myIndices[5] % 6 + 1;
        break;
      }
    }
    return myIndices;
  }
  public int[] GetInitialState() {
    int[] myIndices = new int[7];
    int myWorkElement;
    // The integer overload of Random.Range excludes its upper bound, so the pick is an index from
    // 0 to itsElementTableLength - 1.
    myWorkElement = itsElementTable[Random.Range(0, itsElementTableLength)];
    // Filling from the last slot undoes the packing, so index 0 receives the millions digit.
    for (var i = 6; 0 <= i; --i) {
      myIndices[i] = myWorkElement % 10;
      myWorkElement /= 10;
    }
    return myIndices;
  }
}
