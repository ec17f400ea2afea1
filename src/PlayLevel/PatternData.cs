/*
 * Parses one tab-separated pattern line with four fields: level, start, pattern type as an
 * integer, and a comma-separated integer list.
 */
using UnityEngine;

namespace PlayLevel {
public struct PatternData
{
	public int					level;
	public int					start;
	public PATTERN				type;
	public int[]				parameters;
	public PatternData(string data)
	{
		string[] results = data.Split('\t');
		// Lines starting with # and lines without exactly four fields give level and start -1,
		// PATTERN.None and no parameters.
		if (data.StartsWith("#")) {
			results = new string[0];
		} else
			results = data.Split('\t');
		// For example, "2\t10\t3\t1,2" gives level 2, start 10, type (PATTERN)3 and parameters [1,
		// 2]. A non-numeric field makes int.Parse throw.
		if (results.Length == 4) {
			level = int.Parse(results[0]);
			start = int.Parse(results[1]);
			type = (PATTERN)int.Parse(results[2]);
			string[] param = results[3].Split(',');
			parameters = new int[param.Length];
			for (int i = 0; i < param.Length; i++) {
				parameters[i] = int.Parse(param[i]);
			}
		} else {
			level = -1;
			start = -1;
			type = PATTERN.None;
			parameters = new int[0];
		}
	}
}
}
