using UnityEngine;

/// <summary>
/// Small numeric helpers and the game's pause flag.
/// </summary>
public static class ss_u
{
	private static bool s_pause = false;

	/// <summary>Wraps val into min..max, both included: Repeat(5, 0, 4) is 0, Repeat(-1, 0, 4) is 4.</summary>
	public static int Repeat(int val, int min, int max)
	{
		int range = max - min + 1;
		return min + ((val - min) % range + range) % range;
	}

	public static int Clampi(int val, int min, int max)
	{
		return (val < min) ? min : (val > max) ? max : val;
	}

	public static float Clamp(float val, float min, float max)
	{
		return (val < min) ? min : (val > max) ? max : val;
	}

	/// <summary>A random value in min..max, both included.</summary>
	public static int Rand(int min, int max)
	{
		return Random.Range(min, max + 1);
	}

	public static int Round(float val)
	{
		return Mathf.RoundToInt(val);
	}

	/// <summary>Moves val toward aim by step; true once val has reached aim.</summary>
	public static bool ApproachValue(ref float val, float aim, float step)
	{
		if (val < aim)
		{
			val = Mathf.Min(val + step, aim);
		}
		else if (val > aim)
		{
			val = Mathf.Max(val - step, aim);
		}
		return val == aim;
	}

	public static void SetPause(bool pause)
	{
		s_pause = pause;
	}

	public static bool GetPause()
	{
		return s_pause;
	}

	public static void PRINT(string msg)
	{
		Debug.Log(msg);
	}
}
