/*
 * Tracks level and experience, with experience as a running total and each level starting at a
 * threshold taken from ExpTable or, beyond the table, from a formula. AddExp raises the level
 * until the total drops below the next threshold or the limit is reached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ss_ParamLevel
{
	public int LEVEL_LIMIT = 100;

	public int m_level = 1;
	public int m_exp = 0;
	public int m_exp_next = 100;

	List<int> ExpTable = null;

	public void Init(int lv_limit, int lv, int exp, List<int> exp_tbl)
	{
		LEVEL_LIMIT = lv_limit;

		ExpTable = exp_tbl;
		m_level = lv;
		int exp_next = GetLevelExp(m_level + 1);
		m_exp = ss_u.Clampi(exp, GetLevelExp(m_level), exp_next);
		m_exp_next = exp_next;
	}

	public void SetExpTable(List<int> exp_tbl)
	{
		ExpTable = exp_tbl;
		UpdateExpNext();
	}

	public int GetExpNextNeed()
	{
		return m_exp_next - m_exp;
	}

	public float GetExpNextRate()
	{
		int nextExp = GetLevelExp(m_level + 1);
		int nowExp = GetLevelExp(m_level);
		int nextExpNow = m_exp - nowExp;
		if (nextExpNow > 0) {
			return (float)nextExpNow / (nextExp - nowExp);
		}
		return 0.0f;
	}


	public void AddExp(int val)
	{
		int end = GetLevelExp(LEVEL_LIMIT);
		m_exp = Mathf.Clamp(m_exp + val, 0, end);
		while( m_exp >= m_exp_next) {
			if(AddLevel(1) == 0) break;
		}
	}

	public void UpdateExpNext()
	{
		m_exp_next = GetLevelExp(m_level + 1);
		int lvExp = GetLevelExp(m_level);
		if (m_exp < lvExp) {
			m_exp = lvExp;
		}
	}

	public int AddLevel(int val)
	{
		int l = Mathf.Clamp(m_level + val, 0, LEVEL_LIMIT);
		if (l != m_level)  {
			int res = l - m_level;
			m_level = l;
			UpdateExpNext();
			return res;
		}
		return 0;
	}


	/// <summary>
	/// Threshold for a level: 0 at level 1 or below; otherwise ExpTable[level-1] when that index
	/// exists, else (level-1)*100 + (level-2)*10, so level 2 needs 100 and level 3 needs 210.
	/// </summary>
	public int GetLevelExp(int level)
	{
		if (level > 1)
		{
			int lv = level - 1;

			if (ExpTable != null && lv < ExpTable.Count) {
				return ExpTable[level - 1];
			}
			else {
				return (lv * 100) + (lv - 1) * 10;
			}
		}

		return 0;
	}
}
