/*
 * An asset that holds, per character index, the unlock rule that applies and the kill,
 * single-round kill or gem threshold that rule checks.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterUnlockCondition : ScriptableObject
{
    [System.Serializable]
    public class SingleCharacterUnlockCondition
    {
        public CharacterUnlockConditions unlockCondition;
        public int totalKillCount;
        public int totalKillInRoundCount;
        public int totalKanjiCount;
    }
    public List<SingleCharacterUnlockCondition> characterUnlockConditions;
}
