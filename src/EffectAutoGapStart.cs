/*
 * Reveals this object's children one at a time. On enable, every child after the first is hidden.
 * Update then switches the next child on each time GapTime seconds have built up.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectAutoGapStart : MonoBehaviour
{
	List<GameObject> Child = new List<GameObject>();
	float Timer = 0;
	int ChildCnt = 1;
	public float GapTime = 0.01f;

	void OnEnable()
	{
		Child.Clear();
		for(int i=0;i < transform.childCount;i++)
		{
			Child.Add(transform.GetChild(i).gameObject);
		}
		for(int i=1;i < Child.Count;i++)
		{
			Child[i].SetActive(false);
		}
		Timer = 0;
		ChildCnt = 1;
	}

	void Update()
	{
		if(ChildCnt < Child.Count)
		{
			Timer += Time.deltaTime;
			if(Timer > GapTime)
			{
				Child[ChildCnt].SetActive(true);
				ChildCnt++;
				// Subtracting instead of zeroing keeps the leftover time, so a long frame carries
				// its excess into the next gap.
				Timer -= GapTime;
			}
		}
	}
}
