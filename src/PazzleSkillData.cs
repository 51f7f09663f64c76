/*
 * Serializable record of one puzzle skill: id, primary and additional types with two-value
 * parameter arrays, display name, description and charge rate.
 */
using UnityEngine;

/// <summary>
/// スキルデータ
/// </summary>
[System.Serializable]
public class PazzleSkillData {

	public int Id;
	public PazzleSkill.SkillType Type;
	public PazzleSkill.SkillType TypeAdd;
	public string[] IdArray;
	[Multiline(2)]
	public string Name = "スキル名";
	public string DataId = string.Empty;
	public int[] Param = new int[2];
	public int[] ParamAdd = new int[2];
	[Multiline(2)]
	public string Desc = "せつめいぶん";
	public int ChargeRate = 100;
}

//EOF
