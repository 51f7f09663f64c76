using UnityEngine;

/// <summary>
/// スキルスロットデータ
/// </summary>
[System.Serializable]
public class PazzleSkillSlotData {

	public PazzleSkillData Data;
	/// <summary>
	/// Kept per slot so that uses can be counted apart from the shared skill data.
	/// </summary>
	public int UseCount;
}
//EOF
